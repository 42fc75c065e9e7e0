/*
 * Holds the host address and TCP port for IP mode, defaulting to localhost:5000.
 */
namespace SerialCompanion
{
    public class SerialIPSettings
    {
        public string   ipAddress;
        public ushort   port;

        public SerialIPSettings()
        {
            ipAddress = "localhost";
            port      = 5000;
        }
    }
}
