namespace SyvaLio
{
    // One clip of the clip list, as client_DownloadStringCompleted reads it.
    public class StructureVideo
    {
        public int m_ClipNo;
        public string m_ClipName = string.Empty;
        public string m_ClipLocation = string.Empty;
        public string m_ClipJPG = string.Empty;
        public string m_ClipInfo = string.Empty;
    }
}
