/*
 * Supports the client when it runs as a load-test bot. Each public method except ReadDeviceId and
 * DisableSounds returns at once unless the session controller marks this client as a bot. Status,
 * device id and search-request events go out as UDP datagrams to port 8999 on localhost. Each
 * datagram starts with a message-type byte and the process id. InitializeListener must run before
 * any Write method, because it creates the socket and reads the process id those methods send.
 */
using Core.Matchmaking;
using System;
using System.Collections;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Diagnostics;

namespace Core.LoadTestBots
{
    public static class LoadTestBotsHandler
    {
        public const int TARGET_FPS = 10;
        /// <summary>
        /// Reads false when the session controller is absent.
        /// </summary>
        public static bool IsLoadTestBot => Client.PlayFabSessionController?.IsLoadTestBot ?? false;
        private const float IN_ACTIVE_BOT_AUTO_DESTROY_TIME = 180f;
        private const int TargetPort = 8999;
        /// <summary>
        /// Send-only socket shared by the Write methods. It is not bound here; TargetPort is used
        /// only as the destination.
        /// </summary>
        private static UdpClient udpServer;
        private const float InActiveBotAutoDestroyTime = 45f;
        private static int pidId;

        public static void InitializeMonitors()
        {
            if (!IsLoadTestBot) return;

            SharedSingletons.CoroutinesController.StartSimpleCoroutine(CloseAppRoutine());
        }

        public static void InitializeListener()
        {
            if (!IsLoadTestBot) return;
            Debug.Log("Initialize ports listener");
            udpServer = new UdpClient();
            udpServer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // This id is written into every datagram right after the type byte.
            pidId = Process.GetCurrentProcess().Id;
        }

        public static void WriteStatus(LoadTestClientStatus status)
        {
            if (!IsLoadTestBot) return;

            Debug.Log($"Write status = {status}");
            
            var udpserver = new IPEndPoint(IPAddress.Parse("127.0.0.1"), TargetPort);
            byte[] dataSend;
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    // Datagram layout: type byte, then the Int32 process id in BinaryWriter's
                    // little-endian form, then one status byte.
                    writer.Write((byte)MessageType.Status);
                    writer.Write(pidId);
                    writer.Write((byte)status);
                    dataSend = memoryStream.ToArray();
                }
            }
            udpServer.Send(dataSend, dataSend.Length, udpserver);
        }
        /// <summary>
        /// Arguments without '=' are skipped. Hyphens are removed from the key and the match
        /// ignores case, so "--DeviceId=abc" returns "abc". Only the text between the first and
        /// second '=' is kept. The first match wins, and an empty string is returned when nothing
        /// matches. There is no bot check here.
        /// </summary>
        public static string ReadDeviceId()
        {
            var inputArgs = Environment.GetCommandLineArgs();
            foreach (var argument in inputArgs)
            {
                var cleanName = argument.Split('=');
                if (cleanName.Length < 2)
                {
                    continue;
                }
                var key = cleanName[0].Contains("-") ? cleanName[0].Replace("-", string.Empty).Trim() : cleanName[0].Trim();
                var value = cleanName[1].Trim();

                switch (key.ToLower())
                {
                    case "deviceid":
                        return value;
                }
            }

            return string.Empty;
        }

        public static void WriteDeviceId(string deviceId)
        {
            if (!IsLoadTestBot) return;

            Debug.Log($"Write user id = {deviceId}");
            var udpserver = new IPEndPoint(IPAddress.Parse("127.0.0.1"), TargetPort);
            byte[] dataSend;
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.Write((byte)MessageType.DeviceIdRequest);
                    writer.Write(pidId);
                    // BinaryWriter writes the string as a 7-bit-encoded length prefix followed by
                    // its UTF-8 bytes.
                    writer.Write(deviceId);
                    dataSend = memoryStream.ToArray();
                }
            }
            udpServer.Send(dataSend, dataSend.Length, udpserver);
        }

        public static void WriteGameSearchRequest()
        {
            if (!IsLoadTestBot) return;

            Debug.Log($"Write request");
            var udpserver = new IPEndPoint(IPAddress.Parse("127.0.0.1"), TargetPort);
            byte[] dataSend;
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    writer.Write((byte)MessageType.MatchingRequests);
                    writer.Write(pidId);
                    dataSend = memoryStream.ToArray();
                }
            }
            udpServer.Send(dataSend, dataSend.Length, udpserver);
        }

        public static void DisableSounds()
        {
            // Mutes all audio globally; unlike the other methods it does not check the bot flag.
            AudioListener.volume = 0f;
        }

        private static IEnumerator CloseAppRoutine()
        {
            // Polls once per real second, so the time scale does not affect it. The routine ends
            // as soon as a character is selected; after 180 seconds without one it logs an error
            // and quits the application.
            var startTime = Time.unscaledTime;

            while (true)
            {
                yield return new WaitForSecondsRealtime(1f);
                if (!string.IsNullOrEmpty(SolleTia.BackEnd.PlayFabEquipmentCtrl.SelectedCharacter))
                {
                    yield break;
                }

                if (Time.unscaledTime - startTime > IN_ACTIVE_BOT_AUTO_DESTROY_TIME)
                {
                    Debug.LogError("Error while try to start load test bot. Application will be closed!");
                    Application.Quit();
                }
            }
        }

    }
}
