/*
 * Returns a stream's contents as bytes. A MemoryStream yields its whole contents; any other stream
 * is copied from its current position.
 */
using System.IO;

public static class StreamExtensions
{
   public static byte[] ReadAllBytes(this Stream instream)
   {
      if (instream is MemoryStream)
         return ((MemoryStream)instream).ToArray();

      using (var memoryStream = new MemoryStream())
      {
         instream.CopyTo(memoryStream);
         memoryStream.Position = 0;
         return memoryStream.ToArray();
      }
   }
}
