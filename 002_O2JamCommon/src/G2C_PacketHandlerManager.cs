/// <summary>
/// Handler manager keyed by the packet identifiers declared in PID_G2C.
/// </summary>
internal class G2C_PacketHandlerManager : BRIVONOR.PacketHandlerManager<BRIVONOR.PassedConnector>
{
    public G2C_PacketHandlerManager() : base(typeof(PID_G2C))
    {
    }
}
