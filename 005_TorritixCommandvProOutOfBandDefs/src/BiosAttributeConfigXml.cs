using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Torritix.CommonFramework.Utilities.XML;

namespace Torritix.Command.vProOutOfBand.Defs
{
	/// <summary>
	/// Bios attribute config xml 
	/// </summary>
	[XmlRoot("biosAttributeConfig")]
	public class BiosAttributeConfigXml : XmlSerialized
	{
		/// <summary>
		/// Version of the schema
		/// </summary>
		[XmlAttribute("schemaVersion")]
		public string SchemaVersion { get; set; }

		/// <summary>
		/// List of default bios attributes
		/// </summary>
		[XmlElement("biosAttribute")]
		public List<BiosAttribute> BiosAttributes { get; set; }
	}

	/// <summary>
	/// Bios attribute definition
	/// </summary>
	public class BiosAttribute
	{
		/// <summary>
		/// BiosAttribute constructor
		/// </summary>
		public BiosAttribute()
		{
			// Gives a category to attributes whose XML has no category element. The value still
			// equals the enum's zero default, so this line does not change the result.
			Category = BiosCategoryType.General;
		}

		#region XML SERIALIZABLE MEMBERS

		/// <summary>
		/// Bios attribute category
		/// </summary>
		[XmlElement("category")]
		public BiosCategoryType Category { get; set; }
	
		/// <summary>
		/// Bios attribute name
		/// </summary>
		[XmlElement("name")]
		public String Name { get; set; }

		/// <summary>
		/// Bios attribute display name
		/// </summary>
		[XmlElement("displayName")]
		public String DisplayName { get; set; }
		
		/// <summary>
		/// Bios attribute input type
		/// </summary>
		[XmlElement("inputType")]
		public BiosInputType InputType { get; set; }
		
		/// <summary>
		/// Value Length pattern for passwords
		/// Null value if not required
		/// </summary>
		[XmlElement("valueLength")]
		public ValueLength ValueLength { get; set; }
		
		/// <summary>
		/// Range of the possible input values.
		/// Valid only for InputType=Integer. Null value if not required
		/// </summary>
		[XmlElement("valueRange")]
		public ValueRange ValueRange { get; set; }
		
		/// <summary>
		/// Possible values of Bios attribute
		/// Valid only for InputType=SingleSelection. Null value if not required
		/// </summary>
		[XmlElement("possibleValues")]
		public BiosAttributeValueList BiosAttributePossibleValues { get; set; }
	#endregion
	}
	
	/// <summary>
	/// Enum representing category Types
	/// </summary>
	public enum BiosCategoryType
	{
		/// <summary>
		/// General
		/// </summary>
		General = 0,

		/// <summary>
		/// System Sctup set passwords
		/// </summary>
		Password,

		/// <summary>
		/// System Sctup system configuration settings
		/// </summary>
		SystemConfiguration,

		/// <summary>
		/// System Sctup performance settings
		/// </summary>
		Performance,

		/// <summary>
		/// System Setup security settings
		/// </summary>
		Security,

		/// <summary>
		/// System Setup wireless settings
		/// </summary>
		Wireless,

		/// <summary>
		/// System Setup power management settings
		/// </summary>
		PowerManagement,

		/// <summary>
		/// System Setup system logs settings
		/// </summary>
		SystemLogs,

		/// <summary>
		/// System Setup post behavior settings
		/// </summary>
		PostBehavior,

		/// <summary>
		/// System Setup virtualization support settings
		/// </summary>
		VirtualizationSupport,

        /// <summary>
        /// System Setup Secure Boot settings
        /// </summary>
        SecureBoot
	}

	/// <summary>
	/// Enum representing input control types that can be used to set Bios attribute values
	/// </summary>
	public enum BiosInputType
	{
		/// <summary>
		/// No selection type - used for passwords 
		/// </summary>
		NoSelection = 0,

		/// <summary>
		/// Single selection type is a drop down list box from where the user can 
		/// select one of the possible values listed.
		/// </summary>
		SingleSelection,

		/// <summary>
		/// Integer type. Valid range (minimum/maximum) can be specified
		/// </summary>
		Integer,

		/// <summary>
		/// Password type. Length Pattern can be specified.
		/// This type is used for BIOS passwords only.
		/// </summary>
		Password
	}

	/// <summary>
	/// Defines the pattern associated with value length.
	/// minimum and maximum length of the string value is associated with value length pattern
	/// This structure is populated with default values from biosAttributeConfig.xml for passwords.
	/// </summary>
	public class ValueLength
	{
		/// <summary>
		/// Minimum length of the Value
		/// </summary>
		[XmlElement("min")]
		public int Min { get; set; }

		/// <summary>
		/// Maximum length of the Value
		/// </summary>
		[XmlElement("max")]
		public int Max { get; set; }
	}

	/// <summary>
	/// Valid only for BiosInputType Integer. This structure is populated with possible value
	/// range loaded from biosAttributeConfig.xml.
	/// Max value 0x7fffffff 
	/// </summary>
	public class ValueRange
	{
		/// <summary>
		/// Value range structure constructor
		/// </summary>
		public ValueRange()
		{
			// default min value
			Min = 0;

			// default max(integer) value
			Max = Int32.MaxValue;

			// a step of 1 is default
			Step = 1;
			
			// default value is the minimum
			DefaultValue = Min;
		}

		/// <summary>
		/// Default value
		/// </summary>
		[XmlAttribute("default")]
		public int DefaultValue { get; set; }

		/// <summary>
		/// Minimum value that can be assigned to the attribute.
		/// Must be greater than or equal to 0
		/// </summary>
		[XmlElement("min")]
		public int Min { get; set; }

		/// <summary>
		/// Maximum value that can be assigned to the attribute.
		/// Must be equal to or smaller than maximum integer.
		/// </summary>
		[XmlElement("max")]
		public int Max { get; set; }

		/// <summary>
		/// Step size
		/// </summary>
		[XmlElement("step")]
		public int Step { get; set; }
	}

	/// <summary>
	/// Structure defining the list of BIOS attribute possible values 
	/// For BiosAttribute with inputType to BiosInputType.Single type only. 
	/// This structure is populated with the valid possible Bios attribute values 
	/// for the given BIOS attribute defined in biosAttributeConfig.xml.
	/// </summary>
	public class BiosAttributeValueList
	{
		/// <summary>
		/// List of BIOS attribute values
		/// </summary>
		[XmlElement("value")]
		public List<BiosAttributeValue> Value { get; set; }
	}

	/// <summary>
	/// Structure defining the possible BIOS attribute value 
	/// For BiosAttribute with inputType to BiosInputType.Single type only. 
	/// This structure is populated with the valid possible Bios attribute value for the given
	/// BIOS attribute defined in biosAttributeConfig.xml.
	/// </summary>
	public class BiosAttributeValue
	{
		/// <summary>
		/// Default if true otherwise false
		/// </summary>
		[XmlAttribute("default")]
		public bool IsDefault { get; set; }

		/// <summary>
		/// Value for display i.e. for Graphical UI
		/// </summary>
		[XmlElement("display")]
		public String Display { get; set; }

		/// <summary>
		/// Value for BIOS
		/// </summary>
		[XmlElement("bios")]
		public String Bios { get; set; }
	}
}
