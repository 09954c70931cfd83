using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.FileWatchers
{
    /// <summary>
    /// The role assigned to an HMI user, as the text of its element.
    /// </summary>
    public class AssignedRole
    {
        [XmlText]
        public string Name { get; set; }
    }
}
