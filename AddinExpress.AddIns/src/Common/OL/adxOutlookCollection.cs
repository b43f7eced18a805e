/*
 * Holds fixed display-name and version strings for the add-in collection, and a client version
 * enumeration whose values are the client's internal major version numbers.
 */
using System;

namespace AddinExpress.AddIns.Common.OL
{
    public static class adxOutlookCollection
    {
        public const string CollectionName = "Northwind Outlook Collection";
        public const string CollectionNameFull = "Northwind Add-ins Collection for Microsoft Outlook";
        public const string Version = "1.0.0";
    }

    /// <summary>
    /// Values follow the product's internal major numbers, so 2010 is 14 because version 13 was
    /// never shipped; UNKNOWN marks a version that was not detected.
    /// </summary>
    public enum OutlookVersion
    {
        /// <summary>
        /// Unknown version
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// For Microsoft Outlook 2000
        /// </summary>
        OUTLOOK_2000 = 9,
        /// <summary>
        /// For Microsoft Outlook 2002
        /// </summary>
        OUTLOOK_2002 = 10,
        /// <summary>
        /// For Microsoft Outlook 2003
        /// </summary>
        OUTLOOK_2003 = 11,
        /// <summary>
        /// For Microsoft Outlook 2007
        /// </summary>
        OUTLOOK_2007 = 12,
        /// <summary>
        /// For Microsoft Outlook 2010
        /// </summary>
        OUTLOOK_2010 = 14
    }

}
