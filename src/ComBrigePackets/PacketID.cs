namespace ComBrigePackets
{
    /// <summary>
    /// Packet types of the bridge protocol; one byte on the wire.
    /// </summary>
    public enum PacketID : byte
    {
        INVALID,
        CONFIGURE,
        ATTACH_COM,
        ATTACH_COM_RESPONSE,
        DETACH_COM,
        DETACH_COM_RESPONSE,
        RX_DATA,
        TX_DATA
    }
}
