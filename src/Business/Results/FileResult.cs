/*
 * Plain holder pairing a Folder with a Uri string.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Results
{
    public class FileResult
    {
        public Folder Folder { get; set; }
        public string Uri { get; set; }
    }
}
