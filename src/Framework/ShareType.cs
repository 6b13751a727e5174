using System;

namespace Assets.Scripts.Framework
{
    // Summary:
    //     Provides values representing types of shared resources.
    [Flags]
    public enum ShareType
    {
        // Summary:
        //     Disk device.
        Disk = 0,
        //
        // Summary:
        //     Printer device.
        Printer = 1,
        //
        // Summary:
        //     Device.
        Device = 2,
        //
        // Summary:
        //     IPC.
        IPC = 3,
        //
        // Summary:
        //     Special share.
        Special = int.MinValue
    }
}
