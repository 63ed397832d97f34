using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Brarolio.Email_Service;
using Brarolio.Email_Service.DTO;
using Brarolio.Service_DTO;

namespace Brarolio.UserManagement_BusinessLayer
{
    public class UserManagementBusinessLayer
    {
        // One-way: the stored password is the Base64 SHA-256 hash of the text, compared hash to hash.
        public string EncryptText(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        // emailType names the mail (e.g. "UserCreation"); roleType is the role the user was given.
        public void SendVeficationEmail(UserProfile profile, string emailType, string roleType)
        {
            EmailDTO email = new EmailDTO();
            email.Type = emailType;
            email.ToList = new List<string> { profile.EmailID };
            email.Parameters = new Dictionary<string, string>
            {
                { "Name", profile.FirstName },
                { "EmailID", profile.EmailID },
                { "UserID", profile.UserID },
                { "RoleType", roleType }
            };
            new EmailService().SendEmail(email);
        }
    }
}
