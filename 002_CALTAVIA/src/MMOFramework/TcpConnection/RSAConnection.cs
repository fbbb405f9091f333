/*
 * Encrypts outgoing data with the server's RSA public key and decrypts incoming data with a client
 * key pair that each instance generates, using OAEP padding both ways. Data is split into blocks
 * that a single RSA operation can handle. ClientModulus and ClientExponent expose the client
 * public key as Base64.
 */
namespace MMOFramework.TcpConnection
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using UnityEngine;

    public class RSAConnection
    {
        public string ClientModulus { get; private set; }

        public string ClientExponent { get; private set; }

        private RSACryptoServiceProvider Server;

        private RSACryptoServiceProvider Client;

        private int ClientKeyBytes;

        private byte[] SendBuffer;

        public RSAConnection(RSACryptoServiceProvider server, int clientKeyBits = 2048)
        {
            this.Server = server;
            this.Client = new RSACryptoServiceProvider(clientKeyBits);
            this.ClientKeyBytes = clientKeyBits / 8;
            var keyinfo = Client.ExportParameters(false);
            this.ClientModulus = Convert.ToBase64String(keyinfo.Modulus);
            this.ClientExponent = Convert.ToBase64String(keyinfo.Exponent);
            // OAEP with SHA-1 adds 42 bytes of overhead, so a 2048-bit server key takes at most
            // 256 - 42 = 214 plaintext bytes per block.
            this.SendBuffer = new byte[server.KeySize / 8 - 42];
        }

        public IEnumerable<byte[]> ReceiveBytes(byte[] bytes)
        {
            if (bytes.Length == ClientKeyBytes)
            {
                yield return Client.Decrypt(bytes, true);
            } else
            {
                // Input is cut into ClientKeyBytes-sized ciphertext blocks, and a shorter last
                // block is right-aligned in a zero-filled buffer. With a 256-byte key, 600 bytes
                // give blocks of 256, 256 and 88, and the last block is copied to offset 168.
                int pages = (int)Math.Ceiling((float)bytes.Length / (float)ClientKeyBytes);
                for (int i = 0; i < pages; i++)
                {
                    int count = Math.Min(ClientKeyBytes, bytes.Length - i * ClientKeyBytes);
                    byte[] inBuff = new byte[ClientKeyBytes];
                    Array.Copy(bytes, (i * ClientKeyBytes), inBuff, ClientKeyBytes - count, count);
                    yield return Client.Decrypt(inBuff, true);
                }
            }
        }

        public IEnumerable<byte[]> SendBytes(byte[] bytes)
        {
            int numBytes = bytes.Length;
            int bytesOffset = 0;
            // The loop runs once per full block, so bytesToCopy always equals the buffer size and
            // SendBuffer is reused each time. For 500 bytes with 214-byte blocks, that is two full
            // blocks, and the remaining 72 bytes are handled below.
            for (int pages = numBytes / SendBuffer.Length; pages > 0; pages--)
            {
                int bytesToCopy = Math.Min(SendBuffer.Length, numBytes);
                numBytes -= bytesToCopy;
                Array.Copy(bytes, bytesOffset, SendBuffer, 0, bytesToCopy);
                Debug.LogFormat("Encoding {0},{1}", bytesOffset, bytesToCopy);
                bytesOffset += bytesToCopy;
                yield return Server.Encrypt(SendBuffer, true);
            }
            if (numBytes > 0)
            {
                byte[] buffer = new byte[numBytes];
                Array.Copy(bytes, bytesOffset, buffer, 0, numBytes);
                Debug.LogFormat("Encoding {0},{1}", bytesOffset, numBytes);
                yield return Server.Encrypt(buffer, true);
            }
        }
    }
}
