/*
 * Names a stored file by directory and name, with its last-update time.
 */
using System;

namespace PelvoZa.libSvDTO
{
    public class FileInfoDTO
    {
        public string DirectoryName;
        public string FileName;
        public DateTime Updated;
    }
}
