/*
 * Relays one serial port to local TCP clients over the loopback interface. Run calls Update about
 * once a millisecond on a single thread. Each pass accepts waiting connections, handles at most
 * one complete packet per client, and drops clients whose connection failed. It then drains the
 * bytes the serial port has received and sends them to every client as RX_DATA packets. Clients
 * configure, open and close the one shared port and write TX_DATA through it, so one client's
 * CONFIGURE or ATTACH_COM affects all of them.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;


namespace SerialCompanion
{
    class COMBridge
    {
        TcpListener m_listener;
        List<TcpClient> m_clients = new List<TcpClient>();
        /// <summary>
        /// Clients are queued here instead of being removed at once, because removing from
        /// m_clients inside a foreach over it would throw.
        /// </summary>
        List<TcpClient> m_clientsDeletionList = new List<TcpClient>();
        bool m_bRunning;
        /// <summary>
        /// One pending packet per client; bytes fed from a client stay in its own packet until that
        /// packet completes.
        /// </summary>
        Dictionary<TcpClient, ComBrigePackets.IncomingPacket> incomingPackets = new Dictionary<TcpClient, ComBrigePackets.IncomingPacket>();
        byte[] incomingBuffer = new byte[1024];
        /// <summary>
        /// Serial reads are taken in chunks of this size, and each chunk becomes its own RX_DATA
        /// packet.
        /// </summary>
        byte[] serialBuffer = new byte[1024];
        SerialPort m_serialPort;
        /// <summary>
        /// True while this bridge holds the port open, so BroadcastSerialUpdates can tell a port
        /// that closed underneath it from one that was never opened.
        /// </summary>
        bool m_serialConnected;

        public COMBridge()
        {
            // Listen on the loopback interface on any port.
            m_listener = new TcpListener(IPAddress.Loopback, 0);
            m_serialPort = new SerialPort();
        }

        /// <summary>
        /// Must run before Update does anything, since Update returns early until m_bRunning is
        /// set.
        /// </summary>
        public int Start()
        {
            m_listener.Start();
            m_bRunning = true;
            return ((IPEndPoint)m_listener.LocalEndpoint).Port;
        }

        void AddClient(TcpClient client)
        {
            m_clients.Add(client);
            // ProcessClientRequest indexes incomingPackets by client, so every client in m_clients
            // needs an entry here first.
            incomingPackets[client] = new ComBrigePackets.IncomingPacket();
        }

        void DropClient(TcpClient client)
        {
            m_clients.Remove(client);
            incomingPackets.Remove(client);
            client.Close();
        }

        void CheckPendingClients()
        {
            // Pending is checked first so AcceptTcpClient returns at once and never blocks the
            // loop.
            while (m_listener.Pending())
            {
                TcpClient client = m_listener.AcceptTcpClient();
                AddClient(client);
            }
        }

        void DropLostClients()
        {
            foreach (var client in m_clients)
            {
                // Connected reflects the last socket operation, so a peer that closed is usually
                // caught only after a read or send on it has failed.
                if (!client.Connected)
                {
                    MarkClientDeletion(client);
                }
            }
            foreach (var client in m_clientsDeletionList)
            {
                DropClient(client);
            }
            m_clientsDeletionList.Clear();
        }

        void MarkClientDeletion(TcpClient client)
        {
            // Each client is listed only once, so DropClient runs once per client.
            if (m_clientsDeletionList.Contains(client))
                return;

            m_clientsDeletionList.Add(client);
        }

        void Configure(SerialCOMSettings comSettings)
        {
            // These properties are set on the port object only; they take effect the next time
            // ATTACH_COM opens it.
            m_serialPort.PortName = comSettings.comPort;
            m_serialPort.BaudRate = comSettings.baud;
            m_serialPort.Parity = comSettings.protocolSettings.m_parity;

            m_serialPort.DataBits = (int)comSettings.protocolSettings.m_dataBits;

            m_serialPort.StopBits = comSettings.protocolSettings.m_stopBits;
            m_serialPort.Handshake = comSettings.protocolSettings.m_handshake;

            // Set the read/write timeouts
            m_serialPort.ReadTimeout = 500;
            // The 500 ms timeouts bound how long a serial read or write can stall the single
            // update loop.
            m_serialPort.WriteTimeout = 500;
        }

        void AttachCOM(TcpClient client)
        {
            ComBrigePackets.COMPacket resp = new ComBrigePackets.COMPacket(ComBrigePackets.PacketID.ATTACH_COM_RESPONSE);
            try
            {
                m_serialPort.Open();
                m_serialConnected = true;
                // The response payload is one byte: 1 when the port opened, 0 when Open threw. The
                // response goes only to the requesting client.
                resp.GetWriter().Write((byte)1);
            }
            catch (Exception)
            {
                resp.GetWriter().Write((byte)0);
            }
            resp.CommitAndSend(client);
        }

        void DetachCOM(TcpClient client)
        {
            ComBrigePackets.COMPacket resp = new ComBrigePackets.COMPacket(ComBrigePackets.PacketID.DETACH_COM_RESPONSE);
            try
            {
                m_serialPort.Close();
                m_serialConnected = false;
                // The byte is 1 when Close succeeded and 0 otherwise. m_serialConnected is cleared
                // so BroadcastSerialUpdates stops treating the port as lost.
                resp.GetWriter().Write((byte)1);
            }
            catch (Exception)
            {
                resp.GetWriter().Write((byte)0);
            }
            resp.CommitAndSend(client);
        }

        void ProcessClientRequest(TcpClient client)
        {
            NetworkStream networkStream = client.GetStream();
            ComBrigePackets.IncomingPacket incomingPacket = incomingPackets[client];
            // try to accumulate as much data as possible in the incoming buffer.
            // if at least one packet is ready, process it before reseting the IncomingPacket;
            incomingPacket.Feed(networkStream);
            // Only one packet is handled per call, so a client with several queued packets is
            // served one per Update.
            if (incomingPacket.Ready)
            {
                ComBrigePackets.PacketHeader header = incomingPacket.Header;
                BinaryReader reader = incomingPacket.GetReader();

                // process the packet
                switch(header.packetID)
                {
                    case ComBrigePackets.PacketID.CONFIGURE:
                        SerialCOMSettings comSettings = new SerialCOMSettings();
                        try
                        {
                            comSettings.Deserialize(reader);
                            Configure(comSettings);
                        }
                        catch (Exception)
                        {
                            // A setting the port refuses, such as an empty port name, a payload too
                            // short to read, or a port that is already open, is not applied;
                            // ATTACH_COM then answers whether the port opens.
                        }
                        break;
                    case ComBrigePackets.PacketID.ATTACH_COM:
                        {
                            AttachCOM(client);
                        }
                        break;
                    case ComBrigePackets.PacketID.DETACH_COM:
                        DetachCOM(client);
                        break;
                    case ComBrigePackets.PacketID.TX_DATA:
                        // TX_DATA sent while the port is closed is discarded without a reply.
                        if (m_serialPort.IsOpen)
                        {
                            // The payload length comes from the header: for dataLength 5, five
                            // bytes are read from the payload and written to the port.
                            m_serialPort.Write(reader.ReadBytes(header.dataLength), 0, header.dataLength);
                        }
                        break;


                }

                // reset the incoming packet.
                incomingPackets[client] = new ComBrigePackets.IncomingPacket();
            }

        }

        void ProcessClientRequests()
        {
            // try to accumulate as much data as possible in the incoming buffer.

            foreach (var client in m_clients)
            {
                try
                {
                    ProcessClientRequest(client);
                }
                catch(System.Net.Sockets.SocketException e)
                {
                    // The client is only marked here, because this code runs inside the foreach
                    // over m_clients. DropLostClients removes it afterwards.
                    MarkClientDeletion(client);
                }
                catch(System.IO.IOException e)
                {
                    // A read on a connection that was reset or aborted fails this way, not with a
                    // socket error.
                    MarkClientDeletion(client);
                }
            }
        }

        void BroadcastSerialUpdates()
        {
            if (!m_serialPort.IsOpen)
            {
                // The port reports closed even though this bridge opened it. Each client gets
                // DetachCOM, which clears m_serialConnected on the first pass, so this happens
                // only once.
                if (m_serialConnected)
                {
                    // the serial port has been lost.
                    foreach (var client in m_clients)
                    {
                        DetachCOM(client);
                    }
                }
                return;
            }

            try
            {
                // The loop drains in chunks. For example, 2500 waiting bytes go out as chunks of
                // up to 1024, 1024 and 452 bytes, each sent to every client in turn.
                while (m_serialPort.BytesToRead > 0)
                {
                    int readBytes = m_serialPort.Read(serialBuffer, 0, serialBuffer.Length);
                    foreach (var client in m_clients)
                    {
                        ComBrigePackets.COMPacket packet = new ComBrigePackets.COMPacket(ComBrigePackets.PacketID.RX_DATA);
                        packet.GetWriter().Write(serialBuffer, 0, readBytes);
                        packet.CommitAndSend(client);
                    }
                }
            }
            catch (System.IO.IOException e)
            {

            }
            catch(System.UnauthorizedAccessException e)
            {
                // Losing access to the port makes every client receive a DETACH_COM_RESPONSE.
                foreach (var client in m_clients)
                {
                    DetachCOM(client);
                }
            }
    
        }

        public void Update()
        {
            if (!m_bRunning)
            {
                return;
            }

            CheckPendingClients();
            ProcessClientRequests();
            // Clients whose requests failed are removed before the broadcast, so serial data is
            // not sent to them.
            DropLostClients();

            BroadcastSerialUpdates();
            // A second pass removes clients that became disconnected while serial data was being
            // sent.
            DropLostClients();
        }

        public void Stop()
        {
            // Run leaves its loop after the current Update finishes.
            m_bRunning = false;
            m_listener.Stop();
        }

        public void Run()
        {
            if (!m_bRunning)
                Start();

            // Loops until Stop.
            while (m_bRunning)
            {
                Update();
                // The 1 ms sleep keeps the polling loop from spinning a core at full speed.
                Thread.Sleep(1);
            }
        }
    }
}
