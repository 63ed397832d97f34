/*
 * Creates a folder with one transactional call to Proc_BOS_Asset_CreateFolder through
 * CommonDataAccessLayer. The folder's fields go in as parameters, and @assetId comes back as an
 * output on the same command. The status code then decides whether that id is written into the
 * caller's DTO or reported as the existing folder's id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brarolio.Helper;
using Brarolio.Service_DTO;

namespace Brarolio.Service_DataAccessLayer
{
    /// <summary>
    /// Folders of the digital asset store.
    /// </summary>
    public class DAMSDataAccessLayer
    {
        /// <summary>
        /// Creates the folder. On success RData is the folder with its new AssetId; otherwise RData is
        /// null, Message the procedure's message and, when the folder exists, ExistingFolderId its id.
        /// Both ids come back in the @assetId output.
        /// </summary>
        public FolderResponse<FileDetailsDTO> NewFolderCreation(FileDetailsDTO folder)
        {
            FolderResponse<FileDetailsDTO> response = new FolderResponse<FileDetailsDTO>();
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@assetName", Value = folder.AssetName, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@parentId", Value = folder.ParentId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@clientId", Value = folder.ClientId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@assetTypeCode", Value = folder.AssetTypeCode, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@userUniqueID", Value = folder.UserUniqueID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@contextID", Value = folder.ContextID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@thumbnail", Value = folder.Thumbnail, DbType = DbType.String });
            command.Parameters.Add("@assetId", SqlDbType.NVarChar, 50).Direction = ParameterDirection.Output;
            ResponseDTO<int> result;
            try
            {
                // isSqlCommand adds the @returnMessage/@statusCode outputs whose values decide the
                // outcome below.
                result = new CommonDataAccessLayer().AddUpdateData("Proc_BOS_Asset_CreateFolder", command, isSqlCommand: true, isTransactional: true);
            }
            catch (SqlException ex)
            {
                // Only a SqlException is wrapped; the DTO is left unchanged when the call fails.
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            string assetId = Convert.ToString(command.Parameters["@assetId"].Value);
            response.Message = result.RCode;
            // Execute reads a NULL status as 0, so that case also counts as success.
            if (result.Status == 0)
            {
                // The caller's own DTO is changed and returned, so the caller sees the new AssetId
                // on the object it passed in.
                folder.AssetId = assetId;
                response.RData = folder;
            }
            else
            {
                // Any non-zero status lands here, and RData stays null.
                response.ExistingFolderId = assetId;
            }
            return response;
        }
    }
}
