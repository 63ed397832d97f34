using Brarolio.Email_Service;

namespace Brarolio_Email
{
    public class BrarolioExt_EmailService_Ent
    {
        // The subject is the Subject when set, else the mail Type.
        public void BrarolioExt_SendEmail(BrarolioExt_EmailDTO email)
        {
            EmailService.Send(email.Subject ?? email.Type, new[] { email.ToList }, null,
                string.IsNullOrEmpty(email.BccList) ? null : new[] { email.BccList },
                email.Parameters, email.IsAttachment ? email.AttachmentsObj : null);
        }

        // The same sender under its Houselens and BOS names.
        public void HouselensExt_SendEmail(BrarolioExt_EmailDTO email)
        {
            BrarolioExt_SendEmail(email);
        }

        public void BOS_SendMail(BrarolioExt_EmailDTO email)
        {
            BrarolioExt_SendEmail(email);
        }
    }
}
