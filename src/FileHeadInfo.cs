using System;

// One line of a resource version file: file name, md5, size, download step and order. The download
// lists are sorted into their download order.
public class FileHeadInfo : IComparable<FileHeadInfo>
{
    public string fileName;
    public string md5;
    public uint fileSize;
    public uint downStep;
    public uint downOrder;

    public int CompareTo(FileHeadInfo other)
    {
        return downOrder.CompareTo(other.downOrder);
    }
}
