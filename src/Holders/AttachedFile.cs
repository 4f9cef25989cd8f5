/*
 * Plain data holder for a file's id, name and path, with a public parameterless constructor and
 * read/write properties; nothing checks or links the three values.
 */
namespace Holders
{
    class AttachedFile
    {
        string _fileId;
        string _fileName;
        string _filePath;

        public AttachedFile() { }
        
        public string FileId
        {
            get { return this._fileId; }
            set { this._fileId = value; }
        }
        
        public string FileName
        {
            get { return this._fileName; }
            set { this._fileName = value; }
        }
        
        public string FilePath
        {
            get { return this._filePath; }
            set { this._filePath = value; }
        }
    }
}
