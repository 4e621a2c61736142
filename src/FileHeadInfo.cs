// One line of a resource version file: file name, md5, size, download step and order.
public class FileHeadInfo
{
    public string fileName;
    public string md5;
    public uint fileSize;
    public uint downStep;
    public uint downOrder;
}
