using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace EvreTix.Components
{
    /// <summary>
    /// The forum's settings, read once from App_Data/SiteConfig.xml: each section is the element
    /// named as its class.
    /// </summary>
    public static class SiteConfig
    {
        public static BbsBasicSettingsConfig BbsBasicSettingsConfig { get; } = Read<BbsBasicSettingsConfig>();
        public static BbsAdvancedSet BbsAdvancedSet { get; } = Read<BbsAdvancedSet>();
        public static BbsHomeShow BbsHomeShow { get; } = Read<BbsHomeShow>();

        private static T Read<T>()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "SiteConfig.xml"));
            XmlNode section = doc.DocumentElement.SelectSingleNode(typeof(T).Name);
            return (T)new XmlSerializer(typeof(T)).Deserialize(new XmlNodeReader(section));
        }
    }
}
