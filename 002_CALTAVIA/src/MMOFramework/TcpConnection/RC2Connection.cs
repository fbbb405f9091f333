/*
 * Encrypts outgoing messages and decrypts incoming ones with the RC2 provider passed in, framing
 * each message as a 4-byte big-endian ciphertext length followed by the ciphertext. SendBytes
 * builds one frame per call. ReceiveBytes keeps header and body progress in fields between calls,
 * so chunks from one stream must reach a single instance in arrival order. Each completed body
 * goes to Decipher, and DecodeLength turns a header into the body length.
 */
namespace MMOFramework.TcpConnection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;

    public class RC2Connection
    {
        private RC2CryptoServiceProvider Provider;

        /// <summary>
        /// Body of the frame being received; null means the next incoming bytes belong to a header.
        /// </summary>
        private MemoryStream Reading;

        private int BytesRead;

        private int len;

        private byte[] Header = new byte[4];

        /// <summary>
        /// Count of header bytes received so far, kept so that a header split across calls is
        /// finished on the next call.
        /// </summary>
        private int HeaderRead;

        public byte[] Key { get { return Provider.Key; } }

        public byte[] IV { get { return Provider.IV; } }

        public RC2Connection(RC2CryptoServiceProvider provider)
        {
            this.Provider = provider;
        }

        public IEnumerable<byte[]> SendBytes(byte[] toEncrypt)
        {
            byte[] encrypted;
            using (var transform = Provider.CreateEncryptor())
            {
                using (var sendBuff = new MemoryStream())
                {
                    // encoded length (1st four bytes)
                    sendBuff.WriteByte(0);
                    sendBuff.WriteByte(0);
                    sendBuff.WriteByte(0);
                    sendBuff.WriteByte(0);

                    using (var encode = new CryptoStream(sendBuff, transform, CryptoStreamMode.Write))
                    {
                        encode.Write(toEncrypt, 0, toEncrypt.Length);
                        // FlushFinalBlock writes the padded last block, and without it that block
                        // would be missing from sendBuff. With 8-byte RC2 blocks and PKCS7
                        // padding, 10 input bytes become 16 bytes of ciphertext, giving a 20-byte
                        // frame with header 00 00 00 10.
                        encode.FlushFinalBlock();
                        encrypted = sendBuff.ToArray();
                        // The length excludes the 4 placeholder bytes. It is reversed on
                        // little-endian hosts so it is always sent big-endian, and then it
                        // overwrites the placeholder.
                        var lenBytes = BitConverter.GetBytes(encrypted.Length - 4);
                        if(BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(lenBytes);
                        }
                        Array.Copy(lenBytes, 0, encrypted, 0, 4);
                    }
                }
            }
            yield return encrypted;
        }


        /// <summary>
        /// Lazy: no input is consumed until the caller enumerates, and Reading is reset after a
        /// message only when enumeration resumes past that yield. A 16-byte body arriving as 6
        /// bytes then 14 is handled like this: the first chunk completes the header and stores 2
        /// body bytes, and the second chunk finishes the message.
        /// </summary>
        public IEnumerable<byte[]> ReceiveBytes(byte[] bytes)
        {
            var offset = 0;
            while (offset < bytes.Length)
            {
                // read length - first four bytes of message, which may arrive over several reads
                if (Reading == null)
                {
                    var headerBytes = Math.Min(4 - HeaderRead, bytes.Length - offset);
                    Array.Copy(bytes, offset, Header, HeaderRead, headerBytes);
                    HeaderRead += headerBytes;
                    offset += headerBytes;
                    if (HeaderRead < 4)
                    {
                        // The header is still incomplete and all input has been used, so the
                        // partial header waits in Header for the next call.
                        yield break;
                    }
                    HeaderRead = 0;
                    len = DecodeLength(Header);
                    // create decoding on-the-fly buffer
                    Reading = new MemoryStream(len);
                    BytesRead = 0;
                }

                // Takes only what the current body still needs, which leaves any later bytes for
                // the next frame's header on the following loop pass.
                var numBytes = Math.Min(len - BytesRead, (bytes.Length - offset));

                Reading.Write(bytes, offset, numBytes);
                BytesRead += numBytes;
                offset += numBytes;

                // decode when there is a full message
                if (BytesRead >= len)
                {
                    yield return Decipher();
                    Reading.Dispose();
                    Reading = null;
                }
            }
        }

        public byte[] Decipher()
        {
            // Rewinds the complete body so the decrypting stream reads it from its first byte.
            Reading.Position = 0;
            byte[] decoded = null;
            using (var decoder = new MemoryStream())
            {
                using (var transform = Provider.CreateDecryptor())
                {
                    using (var decipher = new CryptoStream(Reading, transform, CryptoStreamMode.Read))
                    {
                        byte[] buff = new byte[2048];
                        int read;
                        while ((read = decipher.Read(buff, 0, buff.Length)) > 0)
                        {
                            decoder.Write(buff, 0, read);
                        }
                        decoded = decoder.ToArray();
                    }
                }
            }
            return decoded;
        }
                
        /// <summary>
        /// Reads 4 bytes at offset as a big-endian int, reversing them on little-endian hosts to
        /// suit BitConverter, so 00 00 01 00 gives 256.
        /// </summary>
        public int DecodeLength(byte[] bytes, int offset = 0)
        {
            var len = new byte[4];
            if(BitConverter.IsLittleEndian)
            {
                for (int i = 0; i < 4; i++)
                {
                    len[i] = bytes[offset + 3 - i];
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    len[i] = bytes[offset + i];
                }
            }
            return BitConverter.ToInt32(len, 0);
        }
    }
}
