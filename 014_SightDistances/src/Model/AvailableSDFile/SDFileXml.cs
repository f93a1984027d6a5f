/*
 * Reads sight distance results from an XML file: the eye path's alignment and profile names and a
 * table of station and sight distance rows become a SightDistanceModel. IsSightDistanceFile
 * reports any failure while loading or reading as not a sight distance file. IsCivilFile checks
 * the extension, the required nodes and whether the stations run in the requested direction.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SightDistances.Model.AvailableSDFile
{
    using System.Collections;

    /// <summary>
    /// This file holds the class for handling xml sight distance files
    /// </summary>
    public class SDFileXml : SDFile
    {
        /// <summary>
        /// XPath queries from the document root; the table node's children are the data rows.
        /// </summary>
        public const string AlignmnetNode = "/SightDistanceCheck/Group/EyePath/Alignment";

        public const string ProfileNode = "/SightDistanceCheck/Group/EyePath/Profile";

        public const string TableNode = "/SightDistanceCheck/Group/Table";

        public SDFileXml(string name) : base(name)
        {
        }

        /// <summary>
        /// This method checks if the xml file is a sight distance file or not
        /// </summary>
        /// <param name="unit">Project unit
        /// </param>
        /// <returns>True and the sight distance model if the file is a sight distance file, otherwise false.</returns>
        public override bool IsSightDistanceFile(string unit, out SightDistanceModel sdData)
        {
            var data = new Dictionary<double, double>();
            sdData = null;

            var xmlDoc = new XmlDocument();

            try
            {
                // Any exception from here on, such as a missing node or a malformed file, is
                // caught below and reported as false with sdData left null.
                xmlDoc.Load(Name);

                var sAlignment = xmlDoc.SelectSingleNode(AlignmnetNode).InnerText;
                var sProfile = xmlDoc.SelectSingleNode(ProfileNode).InnerText;

                foreach (XmlNode myNode in xmlDoc.SelectSingleNode(TableNode).ChildNodes)
                {
                    XmlNodeList myNodeList = myNode.ChildNodes;
                    // Each row's first child is read as the station and its second as the sight
                    // distance; a repeated station makes Add throw, so the whole file is rejected.
                    data.Add(GetStation(myNodeList[0].InnerText), GetSightDistance(myNodeList[1].InnerText));
                }

                sdData = new SightDistanceModel(Name, sAlignment, sProfile, unit, data);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check if eyePath file is a civil file
        /// </summary>
        public static bool IsCivilFile(string sImportFile, string sActAlignment, string sProfile, bool bForward)
        {
            double firstValue = 0;
            double lastValue = 0;
            string temp = "";
            bool flag = false;
            bool isFirst = true;

            var fi = new FileInfo(sImportFile);

            // Case-insensitive test that the extension contains XML, so ".xml" passes.
            if (fi.Extension.ToUpper().IndexOf("XML") < 0)
            {
                return false;
            }

            XmlDocument myXML = new XmlDocument();
            // Load failures are not caught here and reach the caller.
            myXML.Load(sImportFile);
            if (myXML.SelectSingleNode("/SightDistanceCheck/Group/Table/Item/Station") == null)
            {
                return false;
            }

            if (myXML.SelectSingleNode("/SightDistanceCheck/Group/Table/Item/ActualSightDistance") == null)
            {
                return false;
            }

            var myMark = myXML.SelectSingleNode(TableNode);

            IEnumerator xEnum = myMark.GetEnumerator();

            // Both loops stop as soon as flag is set.
            while (xEnum.MoveNext() && !flag)
            {
                XmlNode xNode = (XmlNode)xEnum.Current;

                IEnumerator enumRow = xNode.ChildNodes.GetEnumerator();
                while (enumRow.MoveNext() && !flag)
                {
                    XmlNode node = (XmlNode)enumRow.Current;

                    if (node.Name.Equals("Station"))
                    {
                        temp = node.InnerText;
                        if (isFirst)
                        {
                            firstValue = GetStation(temp);
                            isFirst = false;
                        }
                        else
                        {
                            lastValue = GetStation(temp);
                            // Each later station is compared with the first one, not with its
                            // neighbour. Example: for stations 100, 50, 150, bForward true sets
                            // flag at 150, and bForward false sets it at 50.
                            if (firstValue <= lastValue)
                            {
                                if (bForward)
                                {
                                    flag = true;
                                }
                            }

                            // Equal stations satisfy both directions.
                            if (firstValue >= lastValue && !bForward)
                            {
                                flag = true;
                            }
                        }
                    }
                }
            }

            // A table with fewer than two Station entries leaves flag false.
            return flag;
        }
    }
}
