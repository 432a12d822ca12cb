/*
 * Pairs a BIOS attribute name with either a plain value or a full BIOSElements description,
 * depending on which constructor is used. The properties are plain get/set wrappers over the
 * fields.
 */
using System;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class BIOSAttribute
    {
        /// <method>Constructors</method>
        /// <summary>
        /// Assign values to this object's instance variables.
        /// </summary>
        public BIOSAttribute(String attributeName, String attributeValue)
        {
            AttributeName = attributeName;
            AttributeValue = attributeValue;
        }

        /// <summary>
        /// This form leaves AttributeValue null and replaces the default BIOSElements with the one
        /// given, which may itself be null.
        /// </summary>
        public BIOSAttribute(String attributeName, BIOSElements biosElements)
        {
            AttributeName = attributeName;
            BiosElementsValues = biosElements;
        }

        /// Field declarations
        private String attributeName;
        private String attributeValue;
        /// <summary>
        /// Starts as an empty BIOSElements, so an object built with the name-and-value constructor
        /// still returns a non-null BiosElementsValues unless it is later set to null.
        /// </summary>
        private BIOSElements biosElementsValues = new BIOSElements();

        /// <method>Properties</method>
        /// <accessors>get/set</accessors>
        /// <field>attributeName</field>
        public String AttributeName
        {
            get
            {
                return attributeName;
            }

            set
            {
                attributeName = value;
            }
        }

        /// <accessors>get/set</accessors>
        /// <field>attributeValue</field>
        public String AttributeValue
        {
            get
            {
                return attributeValue;
            }

            set
            {
                attributeValue = value;
            }
        }

        /// <accessors>get/set</accessors>
        /// <field>biosElementsValues</field>
        public BIOSElements BiosElementsValues
        {
            get
            {
                return biosElementsValues;
            }

            set
            {
                biosElementsValues = value;
            }
        }
    } // class
} // namespace
