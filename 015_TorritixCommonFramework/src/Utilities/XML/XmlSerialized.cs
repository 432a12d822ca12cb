using System.IO;
using System.Xml.Serialization;

namespace Torritix.CommonFramework.Utilities.XML
{
    /// <summary>
    /// Base of the classes that are kept as XML documents: they are saved and loaded whole through
    /// XmlSerializer.
    /// </summary>
    public class XmlSerialized
    {
        public void Save(string path)
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(GetType()).Serialize(writer, this);
            }
        }

        public static T Load<T>(string path) where T : XmlSerialized
        {
            using (StreamReader reader = new StreamReader(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
