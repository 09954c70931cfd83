/*
 * Maps an XML document with root hmi-user-management into objects for XmlSerializer: a users
 * element holds user entries, each with name and realName attributes and an assigment-role child
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenvovan.LORRERIX.DataAcquiring.FileWatchers
{
    [XmlRoot(ElementName = "hmi-user-management")]
    public class HmiUserManagement
    {
        [XmlElement("um-enabled")]
        private bool UserManagementEnabled { get; set; }

        [XmlArray("users")]
        [XmlArrayItem("user")]
        public List<User> Users { get; set; }
    }

    public class User
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "realName")]
        public string RealName { get; set; }

        [XmlElement("assigment-role")]
        public AssignedRole AssigmentRole { get; set; }
    }
}
