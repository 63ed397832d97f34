/*
 * Records a user's request to become a brand ambassador and sends new users their verification
 * email, both as methods of the shared data-access class. The request path fills an inline HTML
 * agreement template with the user's name and today's date, then stores it with the payment
 * details through a stored procedure on the class-level sqlCon connection. It then looks up the
 * user's basic information and, if the lookup returns a table, renders the agreement to PDF and
 * emails the support address. The verification path runs the same user lookup and passes a profile
 * to the user-management layer, choosing the template by the ambassador flag. Both methods report
 * through CustomResponse, using Status 1 for success and 0 with the exception message for failures
 * caught at the outer level, and both close sqlCon in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using Grid_API.DTO;
using Brarolio.Service_DTO;
using Brarolio.UserManagement_BusinessLayer;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Email_Service;
using Brarolio.Helper;

namespace Grid_API.DataAccessLayer
{
    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Request for brand ambassador
        /// </summary>
        public CustomResponse<String> RequestForBrandAmbassador(string userId, string userName, string paymentTypeId, string paypalEmail, string userType)
        {
            // Status and RData are set only on the success path or in the outer catch, so every
            // return carries one or the other.
            CustomResponse<String> result = new CustomResponse<string>();
            try
            {
                string agreement = "";
                // The agreement is built in three pieces: this head and body opening with inline
                // styles, the verbatim body text, and the closing tags appended below. Attributes
                // use single quotes so the C# string needs no escaped double quotes.
                agreement = "<html xmlns='http://www.w3.org/1999/xhtml'><head><meta name='viewport' content='width=device-width, initial-scale=1.0'><title>Brand Ambassador Agreement</title></head><body style='margin-left:15px; font-family: 'Roboto', sans-serif; font-size: 14px; line-height: 1.42857143; color: #333; background-color: #fff; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>";
                // The body holds two placeholders, {UserName} and {SignedDate}, and each appears
                // twice (party line and signature block). The Replace calls below substitute every
                // occurrence, so a placeholder added elsewhere in this text is filled without
                // further changes.
                agreement += @"<h2 style='text-align:center;'>BRAROLIO INC. BRAND AMBASSADOR<br>INDEPENDENT CONTRACTOR AGREEMENT</h2>
								<p>
								This Brand Ambassador Independent Contractor Agreement ('Agreement') is between<br><br>
								BraroLio, Inc.<br>
								100 Example Street<br>
								Springfield, ST 00000<br>
								555-0100<br><br>
								AND<br><br>
								<span id='ambUser'>{UserName}</span> ('Independent Contractor') <br><br>
								Independent Contractor is referred to in this Agreement as 'You' or 'Brand Ambassador.' 
								BraroLio and Brand Ambassador acknowledge the following: <br><br>
								BraroLio is in the business of providing visual marketing services for the real estate industry.<br><br>
								BraroLio and Brand Ambassador want to enter into an independent contractor relationship 
								pursuant to which you provide services for BraroLio. BraroLio and Brand Ambassador therefore agree as follows:<br><br>
								</p>
								<h3 style='text-align:left;font-weight:bold;color:black;'>1. Scope of Work:</h3><br><br>
								<p>
								Your assigned territory as Brand Ambassador is: Residential Sales (United States) .<br>
								BraroLio does not guarantee you exclusivity to any territory in the U.S.<br><br>
								As Brand Ambassador your scope of work includes:<br><br>
								</p><ul>
								  <li>Using your best efforts to promote and maximize sales of BraroLio products.</li>
								  <li>Referring new real estate customers to use BraroLio products and services.</li>
								  <li>Providing reasonable assistance to BraroLio in promotional activities in the assigned territory.</li>
								  <li>Directing all after-sale support inquiries to BraroLio customer support.</li>
								  <li>Providing to our customer support staff or senior sales team member full customer 
								  details, including customer name, address, email address, property location, and 
								  contact phone number for scheduling and follow up.</li>
								</ul>
								<p></p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>2. Payment and Invoicing:</h3><br><br>
								<p>
								BraroLio will pay you 10% of the amount paid for the initial work order of every NEW
								customer you introduce to the BraroLio brand. Subsequently, you will also be paid a $10.00
								fee for every additional work order placed by the customer for up to one full calendar year. The
								tracking of transactions will be accomplished through the BraroLio Enterprise system and
								you will be paid through PayPal when your payments accrue to $250. You will also have the
								option to use your earnings as a credit towards BraroLio-related products. You understand
								and agree that the credit with BraroLio expires on the December 31, following the one-year
								anniversary that the credit accrued.<br><br>
								You agree to provide BraroLio with a valid Social Security or Tax ID number and to follow
								payment policies and procedures outlined in this contract and in follow-up communications
								from BraroLio.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>3. Independent Contractor Relationship:</h3><br><br>
								<p>
								You agree that you are an independent contractor, and not an employee, of BraroLio.
								BraroLio is not responsible for withholding, and will not withhold, FICA or taxes of any kind
								from payments made to you. You are not entitled to receive any benefits that employees of
								BraroLio are entitled to receive, including but not limited to workers’ compensation,
								unemployment compensation, medical insurance, life insurance, paid vacations, paid holidays,
								pension, profit sharing, or Social Security.<br><br>
								In addition, you agree that, as an independent contractor, you are responsible for all workrelated
								expenses associated with fulfilling your scope of work under this Agreement. Workrelated
								expenses may include, but are not limited to, entertaining prospective customers or
								sponsoring customer events, professional or industry association dues, reproduction of
								marketing materials, gas, parking, tolls, mileage, etc.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>4. Business of Contractor:</h3><br><br>
								You represent and warrant to BraroLio that you are engaged in an independent calling and
								have complied with all local, state, and federal laws regarding business permits and licenses
								that may be required to carry out the independent calling and to perform work for BraroLio.
								Upon request by BraroLio, you will provide BraroLio with copies of documents that verify
								your business. Regardless of any due diligence performed by BraroLio regarding your
								business, you agree to indemnify BraroLio and its officers, employees, and representatives
								against any claims, losses, damage, liabilities, costs or expenses (including attorney fees) that
								arise from the breach of any representations you make regarding your business.<br><br>
								You also represent and warrant as follows:<br><br>
								<ol type='a'>
								  <li>You are fully authorized to enter into and fulfill this Agreement.</li>
								  <li>All BraroLio-related dealings will be performed in a professional manner.</li>
								  <li>You will not hire any employees or subcontractors to assist you with
									BraroLio-related work unless you have obtained written
									permission from BraroLio to do so.</li>
								  <li>You are solely responsible for compensating any employees or
									subcontractors you hire and for withholding or paying any federal,
									state, or local taxes, including but not limited to income tax,
									workers compensation, FICA, and unemployment taxes for yourself
									and your employees or subcontractors.</li>
								</ol>
								<p>
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>5. Non-Disclosure / Confidentiality:</h3><br><br>
								<p>
								You may not directly or indirectly disclose or use any Confidential Information at any time
								during or after your independent contractor relationship with BraroLio. This restriction
								includes the use of Confidential Information for personal, commercial, or proprietary advantage
								or profit. You shall take all appropriate steps to safeguard the information and to protect it
								against disclosure, misuse, espionage, loss, and theft. Upon BraroLio’ request, you will
								promptly return or destroy all copies of the Confidential Information.<br><br>
								</p><ul style='list-style-type:none;'>
								  <li><span style='text-decoration:underline'>Confidential Information Defined.</span> For purposes of this Agreement, Confidential
									Information means trade secrets, proprietary information, and other information belonging
									to BraroLio or any subsidiary or affiliate of BraroLio that is not generally known to
									the public, including information about business plans, financial statements, and other
									information provided under this Agreement, operating practices and methods, expansion
									plans, strategic plans, marketing plans, contracts, customer lists, or other business
									documents that BraroLio or any subsidiary or affiliate of BraroLio treats as
									confidential, in any format whatsoever including oral, written, and electronic.<br></li>
								  <li><br><span style='text-decoration:underline'>Certain Information Not Considered Confidential.</span>
								  The restrictions of this Section 5 do not apply to Confidential Information that:<br><br>
								  <ul style='list-style-type:none;'>
									  <li><br>is or becomes generally available to the public other than as a result of 
									  a disclosure by you in violation of this Agreement;</li>
									  <li><br>is or becomes available to you on a non confidential basis before its 
									  disclosure to you in compliance with this Agreement; or</li>
									  <li><br>is or has been independently developed or conceived by you without using Confidential Information.</li>
									</ul> 
								  </li>
								</ul>  
								<p></p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>6. Ownership of Intellectual Property and Customer Data:</h3><br><br>
								<p>
								You agree that all customer data and intellectual property (such as customer names and contact
							information, copyright-able material, ideas, inventions, improvements, developments, and
							discoveries) made, conceived, or reduced to practice by you (either individually or in
							collaboration with others) during the course of your fulfillment of this Agreement, which relate
							in any manner to BraroLio’ business or to work completed under this Agreement, are the sole
							property of BraroLio. You assign to BraroLio all rights to and interests in such customer
							data and intellectual property, including without limitation any worldwide copyright(s), moral
							rights, and patent(s) and the right to obtain registrations, renewals, reissues, and extensions of the same. You agree to execute any documents necessary to secure and protect such rights for
							BraroLio.<br><br>
							If any employee or subcontractor contributes to work performed under this Agreement, you will
							obtain from him/her a written agreement assigning to you all rights to or interest in such work,
							its results, and its proceeds. You will provide copies of any such agreements to BraroLio.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>7. Non-Compete :</h3><br><br>
								<p> You agree that while you are a BraroLio Brand Ambassador, and for 3 months following, you
									will not do paid or unpaid work or consultation, or solicit business, either as an employee,
									independent contractor, owner, operator, or volunteer, for any non-BraroLio business that
									produces real estate photos, video, or 3D and that is located within any U.S. Census Bureau
									Metropolitan Statistical Area where BraroLio has completed work within the previous
									calendar year.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>8. Risk and Indemnity:</h3><br><br>
								<p> You agree to perform BraroLio work at your own risk. You also agree that, while fulfilling
								this Agreement, you will comply with all applicable laws or other governmental requirements.
								You agree that you shall defend, indemnify, and hold harmless BraroLio and its affiliates and
								their officers, directors, employees, agents, successors and assigns from and against all losses,
								damages, liabilities, deficiencies, actions, judgments, interest, awards, penalties, fines, or
								expenses of any kind (including reasonable attorneys fees) arising out of or resulting from:<br><br>
								  </p><ul style='list-style-type:none;'>
									  <li><br>bodily injury, death of any person, or damage to real or tangible, personal property 
									  resulting from your acts or omissions, or those of your employees or subcontractors;</li>
									  <li><br>your breach of any representation, warranty or obligation under this Agreement; and</li>
									  <li><br>all taxes or contributions, including penalties and interest due to your failure to properly withhold.</li>
									</ul>
								<br>BraroLio may satisfy an indemnity (in whole or in part) by deducting the amount from any 
								payment due to you.
								<p></p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>9. Assignment:</h3><br><br>
								<p> BraroLio may assign its part in this Agreement to a third party at any time and from time to
									time without your consent. You may not assign your part in this Agreement to a third party
									without the prior written consent of BraroLio.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>10. Term and Termination:</h3><br><br>
								<p> The term of this Agreement begins on the date it is signed by both parties and will continue until
									terminated as authorized herein. Either party may terminate this Agreement for any reason or no
									reason on 15 days’ written notice to the other party, unless terminated sooner as authorized
									herein. BraroLio reserves the right to terminate this Agreement immediately if you conduct yourself or your business in a way that poses a risk of significant and immediate damage to the
									value of the BraroLio brand or BraroLio’ trademarks. You agree that this Agreement’s
									provisions of confidentiality (Section 5), ownership of customer data and intellectual property
									(Section 6), non-compete (Section 7), and risk and indemnity (Section 8) will survive any
									termination or expiration of this Agreement. <br><br>
									Termination will be effective immediately upon your death. Upon termination, all earned but
									unpaid compensation due to you will be prorated based on the work performed up to and through
									the termination date. <br><br>
									When this Agreement is completed or is terminated by either party, you shall promptly deliver
									to BraroLio all Confidential Information that is or has been in your possession or under your
									control. This includes, without limitation, originals and copies—electronic or otherwise—of any
									Confidential Information.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>11. No Waiver:</h3><br><br>
								<p> Any party’s failure to insist upon strict performance of any provision or obligation of this
									Agreement for any period is not a waiver of that party’s right to demand strict compliance in the
									future. An express or implied consent to or waiver of any breach or default in the performance of
									any obligations under this Agreement is not a consent to or waiver of any other breach or default
									in the performance of the same or of any other obligation.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>12. Amendments:</h3><br><br>
								<p> No provision of this Agreement may be amended or modified except by a written instrument
									executed by all parties to this Agreement.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>13. Modification for Legal Events:</h3><br><br>
								<p> If any court of competent jurisdiction determines that any provision or any part of a provision set
									forth in this Agreement is unenforceable because of its duration or geographic scope, the court
									has the power to modify the unenforceable provision instead of severing it from this Agreement
									in its entirety. The modification may be made by rewriting the offending provision, by deleting
									all or a portion of the offending provision, by adding additional language to this Agreement, or
									by making other modifications as it determines is necessary to carry out the parties intent to the
									maximum extent permitted by applicable law. The parties expressly agree that this Agreement as
									modified by the court is binding upon and enforceable against each of them.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>14. Severability:</h3><br><br>
								<p> The invalidity or unenforceability of any provision of this Agreement does not affect the validity
									or enforceability of any other provision of this Agreement. If a court of competent jurisdiction
									determines that any provision is invalid, the remaining provisions of this Agreement are to be
									construed as if the invalid provision had never been included in this Agreement. 
									Subject to this Section 14, upon a determination that any provision is invalid, illegal, or
									unenforceable, the parties to this Agreement shall negotiate in good faith to modify this
									Agreement to give effect to the original intent of the parties as closely as possible in a mutually
									acceptable manner so that the transactions contemplated by this Agreement can be consummated
									as originally contemplated to the greatest extent possible.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>15. Entire Agreement:</h3><br><br>
								<p> Except as specified above, this Agreement represents the entire understanding between you and
									BraroLio, both oral and written. Any modifications to this Agreement, except as specified
									above, must be in writing and signed by both parties.
								</p>
								<br><h3 style='text-align:left;font-weight:bold;color:black;'>16. Governing Law:</h3><br><br>
								<p> This Agreement is governed and interpreted in accordance with the laws of the State of
									Tennessee, without regard to any of the State’s conflict of law’s provisions. By signing this
									Agreement, you and BraroLio submit to the exclusive jurisdiction of the courts of Davidson
									County, Tennessee.
								</p>
								<br><br>
								Signed:<br><br>
								<span style='text-decoration:underline;font-weight:bold;color:black;'>BraroLio, Inc.<br></span><br>
								<div class='row' style='margin-top:20px;'>
                                    <div class='col-xs-6'>By: Jane Doe, CEO </div>
                                    <div class='col-xs-6'>Date: <span class='agSignedDate'>{SignedDate}</span></div>
                                </div><br>
								<br>
								<span style='text-decoration:underline;font-weight:bold;color:black;'>Independent Contractor/Brand Ambassador.<br></span><br>
								<div class='row' style='margin-top:20px;'>
                                    <div class='col-xs-6'>Signed: <span id='signedAmb'>{UserName}</span> </div>
                                    <div class='col-xs-6'>Date: <span class='agSignedDate'>{SignedDate}</span></div>
                                </div><br><br>";
                // Closing tags go on after the placeholders so that the Replace calls run over the
                // complete document.
                agreement += "</body></html>";
                // The name is HTML-encoded before insertion so that markup characters render as
                // text instead of becoming tags; for example "a<b" is inserted as "a&lt;b".
                agreement = agreement.Replace("{UserName}", System.Net.WebUtility.HtmlEncode(userName));
                // Uses the server's local clock at the time of the request and fills both date
                // spans with the same value: month, day, four-digit year, zero-padded.
                agreement = agreement.Replace("{SignedDate}", DateTime.Now.ToString("MM/dd/yyyy"));
                // The command gets its connection only after sqlCon is opened, so every parameter
                // conversion below runs before any database work starts.
                SqlCommand paramcollectionDetails = new SqlCommand();
                paramcollectionDetails.CommandType = CommandType.StoredProcedure;

                // Guid.Parse throws FormatException on a malformed id. That happens before the
                // insert, so a bad id stores nothing and the outer catch returns Status 0.
                paramcollectionDetails.Parameters.Add(new SqlParameter() { ParameterName = "@UserId", Value = Guid.Parse(userId), DbType = DbType.Guid });
                paramcollectionDetails.Parameters.Add(new SqlParameter() { ParameterName = "@userType", Value = userType, DbType = DbType.String });
                // Convert.ToInt32 turns a null string into 0 but throws FormatException on
                // non-numeric text such as "abc", which again aborts before the insert.
                paramcollectionDetails.Parameters.Add(new SqlParameter() { ParameterName = "@paymentTypeId", Value = Convert.ToInt32(paymentTypeId), DbType = DbType.Int32 });
                paramcollectionDetails.Parameters.Add(new SqlParameter() { ParameterName = "@paypalEmail", Value = paypalEmail, DbType = DbType.String });
                // The fully rendered HTML is stored, so the saved copy already contains the
                // encoded name and the signing date.
                paramcollectionDetails.Parameters.Add(new SqlParameter() { ParameterName = "@agreement", Value = agreement, DbType = DbType.String });
                paramcollectionDetails.CommandText = "Proc_Insert_Brand_Ambassador";
                // sqlCon stays open only around the insert and is closed again at once. The user
                // lookup below goes through CommonDataAccessLayer instead of this connection.
                sqlCon.Open();
                paramcollectionDetails.Connection = sqlCon;
                // The insert runs before any notification, so a later failure in PDF generation or
                // email does not undo the stored request.
                paramcollectionDetails.ExecuteNonQuery();
                sqlCon.Close();
                // A fresh command is built for the lookup because the previous one still holds the
                // insert parameters and its connection.
                paramcollectionDetails = new SqlCommand();
                paramcollectionDetails.CommandType = CommandType.StoredProcedure;
                paramcollectionDetails.Parameters.AddWithValue("@userID", Guid.Parse(userId));

                // Calls the same basic-information procedure that SendVerificationEmail uses.
                // Afterwards only the first row of the first table is read.
                ResponseDTO<DataSet> lUserResponse = new CommonDataAccessLayer().FetchData("Proc_BOS_User_FetchBasicInformation", paramcollectionDetails, false, false);

                // This checks only that a table exists, not that it has rows. An empty table makes
                // Rows[0] throw inside the inner try. If RData itself is null, the dereference
                // throws into the outer catch and the caller gets Status 0 even though the insert
                // has already succeeded.
                if (lUserResponse.RData.Tables.Count > 0)
                {
                    // Any exception from PDF conversion, reading the user row or building the
                    // email is caught by the empty handler below. The method then still returns
                    // success.
                    try
                    {
                        // agreement is passed by reference. The file name combines the sanitized
                        // user name and the lower-cased id; for example "x/y" with id "AB12" gives
                        // "Ambassador_Agreement_x_y_ab12".
                        ConvertHtmlContentToPdf(ref agreement, "Ambassador_Agreement_" + ToFileNamePart(userName) + "_" + ToFileNamePart(userId.ToLower()));

                        // The Name token comes from the database DisplayName, not from the
                        // userName argument that was put into the agreement.
                        var lUserName = lUserResponse.RData.Tables[0].Rows[0]["DisplayName"].ToString();
                        Brarolio.Email_Service.DTO.EmailDTO emailDTO = new Brarolio.Email_Service.DTO.EmailDTO();

                        Dictionary<string, string> tokens = new Dictionary<string, string>();
                        tokens.Add("Name", lUserName);
                        // A null userType throws here and is absorbed by the inner catch, so no
                        // email is sent. A value such as "agent" becomes "AGENT".
                        tokens.Add("UserType", userType.ToUpper());
                        emailDTO.Type = "BrandAmbassadorRequest";
                        emailDTO.Parameters = tokens;
                        // The recipient is read from the CustomerSupportEmailAddress app setting.
                        // If that key is missing, calling ToString on null throws
                        // NullReferenceException and the mail is skipped silently.
                        emailDTO.ToList = new List<string>() { ConfigurationManager.AppSettings["CustomerSupportEmailAddress"].ToString() };
                        // No attachment is requested, so the support notice goes out without the
                        // agreement PDF.
                        emailDTO.IsAttachment = false;
                        EmailService emailService = new EmailService();
                        try
                        {
                            // The send has its own try so that a delivery failure is logged. Setup
                            // failures above are not logged.
                            emailService.SendEmail(emailDTO);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogException(ex);
                        }

                    }
                    catch (Exception)
                    {


                    }

                }
                // Reached whenever the insert and the lookup call completed, whether or not the
                // PDF or the email succeeded.
                result.RData = "success";
                result.Status = 1;
            }
            catch (Exception ex)
            {
                // The raw exception message goes back to the caller, with Status 0 and RCode
                // "error" marking the failure.
                result.RData = ex.Message;
                result.Status = 0;
                result.RCode = "error";
                LogHelper.LogException(ex);

            }
            finally
            {
                if (sqlCon != null)
                {
                    // Closes the shared connection whenever its state is anything other than
                    // Closed. An exception thrown between Open and Close therefore does not leave
                    // sqlCon open for the next call on this instance.
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }
            }
            // result is always returned, never null. The caller tells the outcomes apart by
            // Status.
            return result;
        }

        /// <summary>
        /// Makes a string usable inside a file name by replacing each character that the current
        /// platform forbids in file names with an underscore, keeping the length unchanged.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            // Null passes through unchanged. In the concatenation that builds the PDF file name, a
            // null part simply contributes nothing.
            if (value == null)
                return value;
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            // Checks each character against the invalid set; for example "a:b/c" becomes "a_b_c"
            // where both ':' and '/' are invalid. An empty string returns empty.
            return new string(value.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
        /// <summary>
        /// Send New User Verification mail
        /// </summary>
        public CustomResponse<String> SendVerificationEmail(string userID, bool isAmbassador)
        {
            // The outcome has three states: 1 for success or nothing to do, -1 when reading the
            // user row or sending fails, and 0 for failures before that point.
            CustomResponse<String> result = new CustomResponse<string>();
            try
            {
                SqlCommand paramcollectionUser = new SqlCommand();
                paramcollectionUser.CommandType = CommandType.StoredProcedure;
                // A malformed userID makes Guid.Parse throw here, and the outer catch returns
                // Status 0 with the message.
                paramcollectionUser.Parameters.AddWithValue("@userID", Guid.Parse(userID));

                // Same lookup as the ambassador request. It supplies the display name and email
                // address for the verification mail.
                ResponseDTO<DataSet> lUserResponse = new CommonDataAccessLayer().FetchData("Proc_BOS_User_FetchBasicInformation", paramcollectionUser, false, false);

                // Success is set before the lookup result is checked. When no table comes back, no
                // email is sent and Status stays 1.
                result.RData = "success";
                result.Status = 1;

                // As in the request method, this confirms a table exists but not that it has rows.
                // A null RData throws into the outer catch instead.
                if (lUserResponse.RData.Tables.Count > 0)
                {
                    try
                    {
                        // An empty first table makes Rows[0] throw, and the inner catch then
                        // reports Status -1.
                        var lUserName = lUserResponse.RData.Tables[0].Rows[0]["DisplayName"].ToString();
                        var email = lUserResponse.RData.Tables[0].Rows[0]["EmailID"].ToString();
                        UserManagementBusinessLayer verMail = new UserManagementBusinessLayer();
                        // FirstName receives the whole display name, and UserID is the caller's
                        // string rather than the parsed Guid.
                        UserProfile profile = new UserProfile() { FirstName = lUserName, EmailID = email, UserID = userID };
                        // The flag only selects the template key, "BrandAmbassadorAgentCreation"
                        // for ambassadors and "AgentCreation" otherwise. The same profile is sent
                        // either way.
                        if (isAmbassador)
                            verMail.SendVeficationEmail(profile, "BrandAmbassadorAgentCreation", "");
                        else
                            verMail.SendVeficationEmail(profile, "AgentCreation", "");
                    }
                    catch (Exception)
                    {

                        // Overwrites the earlier success, so -1 marks a failure after the lookup
                        // call returned. This handler does not log the exception.
                        result.RData = "error";
                        result.Status = -1;
                    }

                }

            }
            catch (Exception ex)
            {
                // Covers failures before the inner try, such as id parsing or the lookup call
                // itself. These are logged and returned as Status 0.
                result.RData = ex.Message;
                result.Status = 0;
                result.RCode = "error";
                LogHelper.LogException(ex);

            }
            finally
            {
                // This method never opens sqlCon, but the finally still closes it if it is in any
                // state other than Closed, the same cleanup as in the request method.
                if (sqlCon != null)
                {
                    if (sqlCon.State != ConnectionState.Closed || sqlCon.State == ConnectionState.Open || sqlCon.State == ConnectionState.Broken)
                    {
                        sqlCon.Close();
                    }
                }
            }
            // Returns the accumulated result. Callers must check Status, because RData holds
            // "success", "error" or an exception message in the same field.
            return result;
        }
    }
    }
