/*
 * Declares methods that return new and zipped file names, a server version, total sizes and
 * requested file bytes.
 */
namespace upsoftTcpServer
{
    /// <summary>
    /// 回话支持类
    /// </summary>
    internal interface Iupsoft
    {

        byte[] GetNewFile(string requestFileName);

        byte[] GetZipNewFile(string requestFileName);

        string[] NewFiles();
        string[] NewZipFile();
        string ServerVer();
        int AllFileSize();
        int AllzipFileSize();
    }






}
