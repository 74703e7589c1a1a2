/*
 * Describes a Ptz control link: protocol and priority, serial settings (baud rate, byte size,
 * parity, stop bits), and ids tying it to an agent, a site and a video input. It also has a
 * CopyProperties method that takes another interface.
 */
namespace MiraTia.Data.Contracts
{
    public interface IPtzInterface : IMiraTiaModel
    {
        int PriorityLevel { get; set; }
        string Protocol { get; set; }
        int VideoInputId { get; set; }
        int LocalID { get; set; }
        int Status { get; set; }
        int BaudRate { get; set; }
        int ByteSize { get; set; }
        int fParity { get; set; }
        int Parity { get; set; }
        int StopBits { get; set; }
        uint AgentId { get; set; }
        uint SiteId { get; set; }

        void CopyProperties(IPtzInterface ptzInter);       
    }
}
