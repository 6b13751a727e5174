/*
 * Provides screen metrics for the UI: the physical diagonal of the screen, a pixel density derived
 * from it, and scaling of sizes laid out for a 1920×1080 reference. The static constructor chooses
 * where the profile comes from. In the editor it fills DeviceTypes with a fixed table and leaves
 * CurrentDevice to fall back to the first entry. On a device it reads Screen.dpi and the screen
 * size to build CurrentDevice directly. GetDpiFromResolutionAndScreenDiag works from whichever
 * profile CurrentDevice holds, so assigning a profile changes its result.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers.ScreenHelpers
{
    public static class ScreenHelper
    {
        public static PhysicalDeviceType[] DeviceTypes { get; private set; }

        static ScreenHelper()
        {
            // In the editor the profile comes from a fixed table of diagonals and resolutions.
            // Outside the editor DeviceTypes is never assigned and stays null.
            if (ApplicationHelper.IsRunningInEditor)
            {
                // Diagonals are in inches, the same unit
                // GetCurrentScreenDiagonalFromDimensionInInches produces on a device; entry 0 is
                // what CurrentDevice falls back to.
                DeviceTypes = new PhysicalDeviceType[]
                {
                    new PhysicalDeviceType
                    {
                        Name = "Renvetec Player 4K",
                        Diagonal = 9.1787f,
                        Width = 1280,
                        Height = 720
                    },
                    new PhysicalDeviceType
                    {
                        Name = "Renvetec Player 4K HDR",
                        Diagonal = 9.1787f,
                        Width = 1920,
                        Height = 1080
                    },
                    new PhysicalDeviceType
                    {
                        Name = "5k",
                        Diagonal = 27f,
                        Width = 5120,
                        Height = 2880
                    },
                    new PhysicalDeviceType
                    {
                        Name = "HD",
                        Diagonal = 15f,
                        Width = 1366,
                        Height = 768
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPhone X",
                        Diagonal = 5.8f,
                        Width = 2436,
                        Height = 1125
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPhone 6+",
                        Diagonal = 5.5f,
                        Width = 2208,
                        Height = 1242
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPhone 6 et 7",
                        Diagonal = 4.7f,
                        Width = 1334,
                        Height = 750
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPhone 5",
                        Diagonal = 4f,
                        Width = 1136,
                        Height = 640
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPad 9.7",
                        Diagonal = 9.7f,
                        Width = 2048,
                        Height = 1536
                    },
                    new PhysicalDeviceType
                    {
                        Name = "iPad 12.9",
                        Diagonal = 12.9f,
                        Width = 2732,
                        Height = 2048
                    },
                    new PhysicalDeviceType
                    {
                        Name = "LG6",
                        Diagonal = 5.7f,
                        Width = 2880,
                        Height = 1440
                    },
                    new PhysicalDeviceType
                    {
                        Name = "Galaxy S7 S6",
                        Diagonal = 5.1f,
                        Width = 2560,
                        Height = 1440
                    },
                    new PhysicalDeviceType
                    {
                        Name = "Galaxy S5",
                        Diagonal = 5.1f,
                        Width = 1920,
                        Height = 1080
                    },
                    new PhysicalDeviceType
                    {
                        Name = "Xperia 25",
                        Diagonal = 4.6f,
                        Width = 1280,
                        Height = 720
                    },
                    new PhysicalDeviceType
                    {
                        Name = "Archos",
                        Diagonal = 4.0f,
                        Width = 800,
                        Height = 480
                    },
                };
            }
            else
            {
                // ScreenDpi is still 0 when the static constructor runs, so it is taken from the
                // screen before the dimensions are computed.
                ScreenDpi = Screen.dpi;
                var dimension = GetCurrentScreenDimensionsInInches();
                float diag = GetCurrentScreenDiagonalFromDimensionInInches(dimension.x, dimension.y);

                // Name stays empty because a measured screen is not matched against any table
                // entry.
                CurrentDevice = new PhysicalDeviceType
                {
                    Name = "",
                    Diagonal = diag,
                    Width = Screen.width,
                    Height = Screen.height
                };
            }
        }

        private static PhysicalDeviceType _currentDevice;

        public static PhysicalDeviceType CurrentDevice
        {
            get
            {
                // Falls back lazily to the first table entry (1280×720, 9.1787 in) when nothing
                // was assigned. This needs DeviceTypes to be filled, which happens only in the
                // editor.
                if (_currentDevice == null)
                {
                    _currentDevice = DeviceTypes[0];
                }

                return _currentDevice;
            }

            // Assigning a profile, or null to go back to the fallback, changes every DPI computed
            // afterwards.
            set { _currentDevice = value; }
        }



        /// <summary>
        /// Converts pixels to inches by dividing by ScreenDpi, so ScreenDpi must be set first. With
        /// ScreenDpi at 0 the float division gives infinity rather than throwing.
        /// </summary>
        private static Vector2 GetCurrentScreenDimensionsInInches()
        {
            return new Vector2((float)Screen.width / ScreenDpi, (float)Screen.height / ScreenDpi);
        }

        /// <summary>
        /// Pythagoras on the two sides: 3 in by 4 in gives 5 in.
        /// </summary>
        private static float GetCurrentScreenDiagonalFromDimensionInInches(float width, float height)
        {
            return Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
        }

        /// <summary>
        /// Divides the pixels along the diagonal by the diagonal in inches. Example: 1920×1080 has
        /// a pixel diagonal of about 2202.9, which over 9.1787 in is about 240 ppi; the editor
        /// default 1280×720 gives 1468.6 / 9.1787 ≈ 160. On a device the diagonal was itself
        /// derived from Screen.dpi, so this returns that value back.
        /// </summary>
        public static float GetDpiFromResolutionAndScreenDiag()
        {
            var dimension = new Vector2(CurrentDevice.Width, CurrentDevice.Height);

            return dimension.magnitude / CurrentDevice.Diagonal;
        }

        /// <summary>
        /// The static constructor fills this from Screen.dpi outside the editor; in the editor it
        /// keeps its initial 0.
        /// </summary>
        public static float ScreenDpi = 0f; //pixels per inch

        /// <summary>
        /// Reference layout resolution for AjustWidthHeightToCurrentScreenSize. These fields are
        /// public and mutable, so a change affects every later scaling.
        /// </summary>
        public static int ReferenceWidth = 1920;
        public static int ReferenceHeight = 1080;

        /// <summary>
        /// Scales each axis separately by the ratio of the current screen to the reference.
        /// Example: 200×100 on a 1280×720 screen becomes 1280·200/1920 ≈ 133.3 by 720·100/1080 ≈
        /// 66.7. The float cast makes the whole expression floating-point, so nothing is truncated.
        /// Aspect ratio is kept only when the screen is 16:9.
        /// </summary>
        public static Vector2 AjustWidthHeightToCurrentScreenSize(int width, int height)
        {
            return new Vector2((float)Screen.width * width / ReferenceWidth, (float)Screen.height * height / ReferenceHeight);
        }
    }
}
