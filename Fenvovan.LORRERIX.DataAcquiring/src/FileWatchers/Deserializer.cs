/*
 * Opens an existing file and deserializes its XML into a T with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.FileWatchers
{
    public static class Deserializer
    {   
        public static T Deserialize<T>(string filename)
        {
            var deserializer = new XmlSerializer(typeof(T));
            // A missing file throws rather than being created, and the stream is disposed on
            // return or on error.
            using (var fs = new FileStream(filename, FileMode.Open))
            {
                return (T)deserializer.Deserialize(fs);
            }
        }
    }
}
