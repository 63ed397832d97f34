/*
 * Maps numeric product-type ID strings ("0" to "9") to labels and deadlines, and turns small
 * integers into English words. The three public methods share the same ID codes, so adding a
 * product type means adding a case to each switch. They handle unknown IDs differently:
 * FetchContentTypes and CalculateEditorEndDate return an empty string, while FetchProductNameTypes
 * returns the ID itself. No state is shared, so the methods can be called in any order.
 */
using Grid_API.DTO;
using System;
using System.Web.Script.Serialization;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Groups several product IDs under one content category: "1", "5", "6" and "7" give
        /// "Photo", and "2" and "4" give "Video". There is no default case, so an unknown or null
        /// ID returns an empty string.
        /// </summary>
        public string FetchContentTypes(string ProdcutTypeID)
        {
            string contentTypes = string.Empty;
            switch (ProdcutTypeID)
            {
                case "0":
                    contentTypes = "None";
                    break;
                case "1":
                    contentTypes = "Photo";
                    break;
                case "2":
                    contentTypes = "Video";
                    break;
                case "3":
                    contentTypes = "3D";
                    break;
                case "4":
                    contentTypes = "Video";
                    break;
                case "5":
                    contentTypes = "Photo";
                    break;
                case "6":
                    contentTypes = "Photo";
                    break;
                case "7":
                    contentTypes = "Photo";
                    break;
                case "8":
                    contentTypes = "Zillow 3D";
                    break;
                case "9":
                    contentTypes = "2D";
                    break;
            }
            return contentTypes;
        }
        /// <summary>
        /// Returns the display name for each ID. Unlike FetchContentTypes, an unmatched ID falls to
        /// the default case and is returned unchanged, so a null ID returns null.
        /// </summary>
        public string FetchProductNameTypes(string ProdcutTypeID)
        {
            string productTypeName = string.Empty;
            switch (ProdcutTypeID)
            {
                case "0":
                    productTypeName = "None";
                    break;
                case "1":
                    productTypeName = "Photos";
                    break;
                case "2":
                    productTypeName = "Videos";
                    break;
                case "3":
                    productTypeName = "3D";
                    break;
                case "4":
                    productTypeName = "Drone";
                    break;
                case "5":
                    productTypeName = "Elevated";
                    break;
                case "6":
                    productTypeName = "Twilight";
                    break;
                case "7":
                    productTypeName = "HDR";
                    break;
                case "8":
                    productTypeName = "Zillow 3D";
                    break;

                case "9":
                    productTypeName = "2D Floorplans";
                    break;
                default:
                    // Echoing the input means callers cannot tell an unknown ID from a real name.
                    productTypeName = ProdcutTypeID;
                    break;
            }
            return productTypeName;
        }
        /// <summary>
        /// Adds a per-type offset to the artist's end moment. IDs "1", "5", "6", "7" and "9" add 24
        /// hours, "2", "3", "4" and "8" add 48 hours, and "0" adds nothing. The result always uses
        /// the 24-hour "yyyy-MM-dd HH:mm:ss" format.
        /// </summary>
        public string CalculateEditorEndDate(string ArtistEndDate, string ArtistEndTime, string ProductTypeId)
        {
            string editorEndDate = string.Empty;
            // The date and time are joined with a space and parsed using the current culture.
            // Parsing happens before the switch, so unparseable input throws FormatException even
            // when the ID is unknown. Null for both strings yields " ", which also fails to parse.
            DateTime dtArtistEndDateTime = Convert.ToDateTime(ArtistEndDate + ' ' + ArtistEndTime);
            switch (ProductTypeId)
            {
                case "0":
                    editorEndDate = dtArtistEndDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "1":
                    // For example, an artist end time of 18:30 with type "1" becomes 18:30 on the
                    // following day.
                    editorEndDate = dtArtistEndDateTime.AddHours(24).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "2":
                    editorEndDate = dtArtistEndDateTime.AddHours(48).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "3":
                    editorEndDate = dtArtistEndDateTime.AddHours(48).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "4":
                    editorEndDate = dtArtistEndDateTime.AddHours(48).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "5":
                    editorEndDate = dtArtistEndDateTime.AddHours(24).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "6":
                    editorEndDate = dtArtistEndDateTime.AddHours(24).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "7":
                    editorEndDate = dtArtistEndDateTime.AddHours(24).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "8":
                    editorEndDate = dtArtistEndDateTime.AddHours(48).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case "9":
                    editorEndDate = dtArtistEndDateTime.AddHours(24).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
            }
            // An unrecognized ProductTypeId leaves this empty, but only after the date has parsed
            // successfully.
            return editorEndDate;
        }
        /// <summary>
        /// Converts 1 to 10 into lowercase English words. Zero, negative numbers and values above
        /// ten return an empty string.
        /// </summary>
        private string numberToString(int number)
        {
            string strNo = "";

            switch (number)
            {
                case 1:
                    strNo = "one";
                    break;
                case 2:
                    strNo = "two";
                    break;
                case 3:
                    strNo = "three";
                    break;
                case 4:
                    strNo = "four";
                    break;
                case 5:
                    strNo = "five";
                    break;
                case 6:
                    strNo = "six";
                    break;
                case 7:
                    strNo = "seven";
                    break;
                case 8:
                    strNo = "eight";
                    break;
                case 9:
                    strNo = "nine";
                    break;
                case 10:
                    strNo = "ten";
                    break;
            }

            return strNo;
        }
    }
}
