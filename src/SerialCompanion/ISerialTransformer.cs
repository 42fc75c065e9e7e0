/*
 * Turns the bytes of a reader into console output, either as hex or as ASCII text. Each
 * transformer pulls up to 1024 bytes at a time into one static buffer shared by all transformers.
 * It writes each chunk to the console helper and stops when the reader returns zero bytes. The
 * base class only throws, so callers use a subclass.
 */
using System.IO;

namespace SerialCompanion
{
    public class ISerialTransformer
    {
        internal static byte[] transformerBuffer = new byte[1024];

        public virtual void Transform(BinaryReader src, ConsoleHelper helper)
        {
            throw new System.NotImplementedException();
        }

        public virtual string GetDisplayName()
        {
            throw new System.NotImplementedException();
        }
    }

    public class BasicHexTransformer : ISerialTransformer
    {
        public override string GetDisplayName()
        {
            return "Hex";
        }

        public override void Transform(BinaryReader src, ConsoleHelper dst)
        {
            int numRead = 0;
            do
            {
                string outStr = "";
                numRead = src.Read(transformerBuffer, 0, transformerBuffer.Length);
                if (numRead != 0)
                {
                    for (int i = 0; i < numRead; i++)
                    {
                        byte b = transformerBuffer[i];
                        // Each byte becomes two uppercase hex digits in braces, so 0x0A and 0xFF
                        // give "{0A}{FF}".
                        outStr += '{' + b.ToString("X2") + '}';
                    }
                    dst.WriteConsole(outStr);
                }
            }
            while (numRead != 0);
        }
    }

    public class BasicTextTransformer : ISerialTransformer
    {
        public override string GetDisplayName()
        {
            return "Text";
        }

        public override void Transform(BinaryReader src, ConsoleHelper dst)
        {
            int numRead = 0;
            do
            {
                numRead = src.Read(transformerBuffer, 0, transformerBuffer.Length);
                if (numRead != 0)
                {
                    // Decoding is per chunk and ASCII only, so bytes above 0x7F come out as
                    // question marks.
                    var s = System.Text.Encoding.ASCII.GetString(transformerBuffer, 0, numRead);
                    dst.WriteConsole(s);
                }
            }
            while (numRead != 0);
        }
    }
}
