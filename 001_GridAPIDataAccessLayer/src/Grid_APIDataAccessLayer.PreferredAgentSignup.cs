/*
 * Data access for preferred-agent signup, covering discount-code administration, a multi-step
 * signup, a sales-person list and a lookup of a user's current agent record. Nearly every method
 * runs one stored procedure through this.sqlCon, opening it just around SqlDataAdapter.Fill, and
 * its finally block closes and disposes that shared connection if it was left open.
 * AddPreferredAgentDiscountCode instead goes through commonUtilityDal.FetchData. Signup runs in
 * order: StartSignupPreferredAgent prices the plan, applies an optional discount, gets a billing
 * agreement from PreferredAgentPaypal and stores the row. CompleteSignup1PreferredAgent then
 * executes the agreement by token, and CompleteSignup2PreferredAgent records the referral source
 * and emails friends. CancelSignupPreferredAgent is the exit path.
 */
namespace Grid_API.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Grid_API.DTO;
    using Brarolio.Email_Service;
    using Brarolio.Email_Service.DTO;
    using Brarolio.Helper;
    using Brarolio.Service_DTO;

    public partial class Grid_APIDataAccessLayer
    {
        /// <summary>
        /// Reads one page of discount codes: pageSize and pageNumber go to the procedure, each row
        /// of the first result table becomes a PreferredAgentDiscountCode, and the total count
        /// comes back as text in RCode rather than in RData.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentDiscountCode>> FetchPreferredAgentDiscountCodes(Grid_API.DTO.SearchByQueryDTO searchObj)
        {
            Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentDiscountCode>> response = new Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentDiscountCode>>();

            // RData null and Status Failed are the starting state; on success this method changes
            // only RData and RCode, so Status stays Failed and the outcome shows in RCode and
            // RData.
            response.RData = null;
            response.Status = Status.Failed;

            try
            {               
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_FetchDiscountCodes", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "pageSize", Value = searchObj.Pagesize, DbType = System.Data.DbType.Int32 });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "pageNumber", Value = searchObj.PageNumber, DbType = System.Data.DbType.Int32 });

                // @totalNumber is an output parameter, and its value can only be read after Fill
                // has consumed all of the procedure's results, which is why RCode is set after the
                // row loop.
                myCmd.Parameters.Add("@totalNumber", System.Data.SqlDbType.Int, 8);
                myCmd.Parameters["@totalNumber"].Direction = System.Data.ParameterDirection.Output;

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                // The connection is opened only around Fill and closed straight after, so on the
                // normal path it is already Closed when the finally block runs and is not disposed
                // there.
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                System.Collections.Generic.List<PreferredAgentDiscountCode> clist = new System.Collections.Generic.List<PreferredAgentDiscountCode>();
                // Tables[0] is read without checking Tables.Count, so a procedure that returns no
                // result set throws here and surfaces as the wrapped exception below.
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    System.Data.DataRow myrow = ds.Tables[0].Rows[j];
                    PreferredAgentDiscountCode code = new PreferredAgentDiscountCode();
                    code.CodeID = Convert.ToString(myrow["CodeID"]);
                    code.CodeName = Convert.ToString(myrow["CodeName"]);
                    code.Code = Convert.ToString(myrow["Code"]);
                    code.Amount = Convert.ToDouble(myrow["Amount"]);
                    code.ValidStartDate = Convert.ToString(myrow["ValidStartDate"]);
                    code.ValidEndDate = Convert.ToString(myrow["ValidEndDate"]);
                    code.IsActive = Convert.ToBoolean(myrow["IsActive"]);
                    code.UserID = Convert.ToString(myrow["UserID"]);
                    clist.Add(code);
                }

                // Calling ToString on a DBNull output value gives an empty string, so RCode is ""
                // when the procedure leaves @totalNumber unset.
                response.RCode = myCmd.Parameters["@totalNumber"].Value.ToString();
                response.RData = clist;
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false 
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    // The whole condition reduces to State != Closed. The connection is closed and
                    // disposed only when a failure left it Open or Broken, for example when Fill
                    // threw between Open and Close.
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Updates an existing code identified by CodeID. It sends CodeID plus the shared fields
        /// but no Code parameter, so the code text itself is not changed here. It returns "Success"
        /// in both RData and RCode once the procedure runs without error.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> EditPreferredAgentDiscountCode(PreferredAgentDiscountCode discountCode)
        {
            Brarolio.Service_DTO.CustomResponse<string> response = new Brarolio.Service_DTO.CustomResponse<string>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                // The || short-circuits, so a missing CodeID is rejected before the shared checks
                // run; either failure returns "Wrong parameters" without touching the database,
                // and a null discountCode throws and is wrapped.
                if (string.IsNullOrEmpty(discountCode.CodeID) || !IsValidDiscountCode(discountCode))
                {
                    response.RCode = "Wrong parameters";
                    return response;
                }
                
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_EditDiscountCode", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "CodeID", Value = discountCode.CodeID, DbType = System.Data.DbType.String });
                // The shared parameters are added after CodeID; parameter order does not matter
                // for a stored procedure because the values are matched by name.
                AddDiscountCodeParameters(myCmd, discountCode);

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                response.RData = "Success";
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Saves a new code after the edit's checks (a new code has no CodeID yet). The procedure's
        /// @returnMessage and @statusCode are returned as RCode and Status, and the code with the
        /// CodeID the procedure gave it as RData.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode> AddPreferredAgentDiscountCode(PreferredAgentDiscountCode discountCode)
        {
            Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode> response = new Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                if (!IsValidDiscountCode(discountCode))
                {
                    response.RCode = "Wrong parameters";
                    return response;
                }

                // No command text or connection is set here because FetchData receives the
                // procedure name separately and runs the command itself.
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand();
                AddDiscountCodeParameters(myCmd, discountCode);
                // Code is sent only on add, which is the one place the code text enters the
                // database through this class.
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "Code", Value = discountCode.Code, DbType = System.Data.DbType.String });

                ResponseDTO<DataSet> result = commonUtilityDal.FetchData("Proc_Grid_PreferredAgent_AddDiscountCode", myCmd, true, true);
                // When the procedure returns no row, CodeID keeps whatever value the caller passed
                // in, and the object still comes back as RData with FetchData's status and
                // message.
                if (result.RData.Tables.Count > 0 && result.RData.Tables[0].Rows.Count > 0)
                {
                    discountCode.CodeID = Convert.ToString(result.RData.Tables[0].Rows[0]["CodeID"]);
                }
                response.Status = result.Status;
                response.RCode = result.RCode;
                response.RData = discountCode;
            }
            catch (System.Exception tecnhicalException)
            {
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }

            return response;
        }

        // The checks that the add and the edit both make: the user, the name and the dates are
        // given, and Amount falls in (0, 100].
        private static bool IsValidDiscountCode(PreferredAgentDiscountCode discountCode)
        {
            // The dates are checked only for being non-empty, not parsed. For Amount, 100 passes
            // while 0, a negative value or 100.5 fails.
            return !(string.IsNullOrEmpty(discountCode.UserID) ||
                string.IsNullOrEmpty(discountCode.CodeName) ||
                string.IsNullOrEmpty(discountCode.ValidStartDate) ||
                string.IsNullOrEmpty(discountCode.ValidEndDate) ||
                discountCode.Amount <= 0 || discountCode.Amount > 100);
        }

        // The values that the add and the edit both send.
        private static void AddDiscountCodeParameters(System.Data.SqlClient.SqlCommand myCmd, PreferredAgentDiscountCode discountCode)
        {
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = discountCode.UserID, DbType = System.Data.DbType.String });
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "CodeName", Value = discountCode.CodeName, DbType = System.Data.DbType.String });
            // Amount is sent as Double so a fractional percentage such as 12.5 keeps its fraction;
            // the dates go as plain strings.
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "Amount", Value = discountCode.Amount, DbType = System.Data.DbType.Double });
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "ValidStartDate", Value = discountCode.ValidStartDate, DbType = System.Data.DbType.String });
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "ValidEndDate", Value = discountCode.ValidEndDate, DbType = System.Data.DbType.String });
            myCmd.Parameters.Add(new SqlParameter { ParameterName = "IsActive", Value = discountCode.IsActive, DbType = System.Data.DbType.Boolean });
        }

        /// <summary>
        /// Looks up a single code by its Code text and maps only the first returned row. An empty
        /// argument gives "Wrong parameters" and no match gives "No discount code", both with RData
        /// null, which is the signal StartSignupPreferredAgent checks.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode> FetchPreferredAgentDiscountInfoForCode(string code)
        {
            Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode> response = new Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    response.RCode = "Wrong parameters";
                    return response;
                }
                
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_FetchDiscountInfoForCode", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "Code", Value = code, DbType = System.Data.DbType.String });

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                // Both counts are checked, so an empty result is reported through RCode rather
                // than by an indexing exception.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    System.Data.DataRow myrow = ds.Tables[0].Rows[0];
                    PreferredAgentDiscountCode rcode = new PreferredAgentDiscountCode();
                    rcode.CodeID = Convert.ToString(myrow["CodeID"]);
                    rcode.CodeName = Convert.ToString(myrow["CodeName"]);
                    rcode.Code = Convert.ToString(myrow["Code"]);
                    rcode.Amount = Convert.ToDouble(myrow["Amount"]);
                    rcode.ValidStartDate = Convert.ToString(myrow["ValidStartDate"]);
                    rcode.ValidEndDate = Convert.ToString(myrow["ValidEndDate"]);
                    rcode.IsActive = Convert.ToBoolean(myrow["IsActive"]);
                    rcode.UserID = Convert.ToString(myrow["UserID"]);

                    response.RCode = "Success";
                    response.RData = rcode;
                }
                else
                {
                    response.RCode = "No discount code";
                }
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false 
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Starts a signup: maps type to a plan name and price, applies a discount when codeID
        /// resolves, asks PreferredAgentPaypal for a billing agreement, stores the agent row, and
        /// returns the ppApprovalURL taken from the agreement result.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> StartSignupPreferredAgent(string userID, string type, string codeID, string curURL, string hearFrom)
        {
            Brarolio.Service_DTO.CustomResponse<string> response = new Brarolio.Service_DTO.CustomResponse<string>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                PreferredAgent agent = new PreferredAgent();

                // type must be the text "0", "1", "2" or "3", giving prices "99", "199", "399" and
                // "999". Anything else, including null, returns "Wrong Agent type" before any
                // billing or database call.
                if (type == "0")
                {
                    agent.name = "BraroLio Basic Agent";
                    agent.amount = "99";
                }
                else if (type == "1")
                {
                    agent.name = "BraroLio Plus Agent";
                    agent.amount = "199";
                }
                else if (type == "2")
                {
                    agent.name = "BraroLio Special Agent";
                    agent.amount = "399";
                }
                else if (type == "3")
                {
                    agent.name = "BraroLio Super Agent";
                    agent.amount = "999";
                }
                else
                {
                    response.RCode = "Wrong Agent type";
                    return response;
                }

                // codeID is handed to the lookup as its code argument. If the lookup finds
                // nothing, RData is null and signup goes on at full price with no discount fields
                // set; if the lookup throws, signup stops.
                if (!string.IsNullOrEmpty(codeID))
                {
                    Brarolio.Service_DTO.CustomResponse<PreferredAgentDiscountCode> codeResponse = FetchPreferredAgentDiscountInfoForCode(codeID);
                    if (codeResponse.RData != null)
                    {
                        // Amount on the code is a percentage off. For type "1" with a 15% code,
                        // 199 × 85 / 100 = 169.15, stored as "169". With 50%, 99.5 becomes "100",
                        // because Convert.ToInt32 rounds to nearest with ties to even.
                        double amountDouble = Convert.ToDouble(agent.amount) * (100 - codeResponse.RData.Amount) / 100;
                        agent.discountAmount = Convert.ToString(Convert.ToInt32(amountDouble));
                        agent.discountCodeName = codeResponse.RData.CodeName;
                        agent.discountCodeID = codeResponse.RData.CodeID;
                    }
                }

                // returnURL is set before the agreement is created so it travels inside the agent
                // object handed to CreateBillingAgreement.
                agent.returnURL = curURL;

                PreferredAgentPaypal paypal = new PreferredAgentPaypal();
                // agent is replaced by the object CreateBillingAgreement returns, so every field
                // saved below, including the pp* identifiers and Amount, is read from that
                // returned object.
                agent = paypal.CreateBillingAgreement(agent);

                // The row is written only after the billing call returns; if that call throws,
                // nothing is stored for the user.
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_Create", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                // type is passed as a string under DbType.Int32, and the provider converts it;
                // this works because type was already limited to "0" through "3".
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "Type", Value = type, DbType = System.Data.DbType.Int32 });
                // DiscountCodeID and HearFrom are added only when non-empty, so without a discount
                // or referral source those parameters are simply absent from the call.
                if (!string.IsNullOrEmpty(agent.discountCodeID))
                {
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "DiscountCodeID", Value = agent.discountCodeID, DbType = System.Data.DbType.String });
                }
                // Amount is the plan price string, for example "199", sent as Double, while the
                // discounted figure stays in discountAmount and is not passed to this procedure.
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "Amount", Value = agent.amount, DbType = System.Data.DbType.Double });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPPlanID", Value = agent.ppPlanID, DbType = System.Data.DbType.String });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPAgreementID", Value = agent.ppAgreementID, DbType = System.Data.DbType.String });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPToken", Value = agent.ppToken, DbType = System.Data.DbType.String });
                if (!string.IsNullOrEmpty(hearFrom))
                {
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "HearFrom", Value = hearFrom, DbType = System.Data.DbType.String });
                }

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                // The caller receives the approval URL as RData, which leads to the next signup
                // step that supplies the token.
                response.RData = agent.ppApprovalURL;
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Second signup step: executes the billing agreement for the token, then stores the
        /// returned agreement ID against the user and token. If ExecuteAgreement throws, the
        /// database update never runs.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> CompleteSignup1PreferredAgent(string userID, string token)
        {
            Brarolio.Service_DTO.CustomResponse<string> response = new Brarolio.Service_DTO.CustomResponse<string>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                PreferredAgentPaypal paypal = new PreferredAgentPaypal();
                string agreementID = paypal.ExecuteAgreement(token);

                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_Update", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPToken", Value = token, DbType = System.Data.DbType.String });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPAgreementID", Value = agreementID, DbType = System.Data.DbType.String });

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                response.RData = "Success";
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }
        
        /// <summary>
        /// Final signup step with three parts in order: an optional HearFrom update through the
        /// same update procedure as step one, a read of the user's name, and a mail to the given
        /// friends.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> CompleteSignup2PreferredAgent(string userID, string token, string hearFrom, List<string> friendEmails)
        {
            Brarolio.Service_DTO.CustomResponse<string> response = new Brarolio.Service_DTO.CustomResponse<string>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                // The update runs only for a non-empty hearFrom; otherwise the method goes
                // straight to reading the user.
                if (!string.IsNullOrEmpty(hearFrom))
                {
                    System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_Update", this.sqlCon);
                    myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPToken", Value = token, DbType = System.Data.DbType.String });
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "HearFrom", Value = hearFrom, DbType = System.Data.DbType.String });

                    System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                    System.Data.DataSet ds = new System.Data.DataSet();
                    this.sqlCon.Open();
                    da.Fill(ds);
                    this.sqlCon.Close();
                }

                System.Data.SqlClient.SqlCommand myCmd2 = new System.Data.SqlClient.SqlCommand("Proc_Grid_FetchUserInfoByID", this.sqlCon);
                myCmd2.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd2.Parameters.Add(new SqlParameter { ParameterName = "userID", Value = userID, DbType = System.Data.DbType.String });
                // @statusCode and @returnMessage are declared as outputs for the user-info
                // procedure; only FirstName and LastName from the first table are used afterwards.
                myCmd2.Parameters.Add("@statusCode", System.Data.SqlDbType.Int);
                myCmd2.Parameters["@statusCode"].Direction = System.Data.ParameterDirection.Output;
                myCmd2.Parameters.Add("@returnMessage", System.Data.SqlDbType.NVarChar, 500);
                myCmd2.Parameters["@returnMessage"].Direction = System.Data.ParameterDirection.Output;
                System.Data.SqlClient.SqlDataAdapter da2 = new System.Data.SqlClient.SqlDataAdapter(myCmd2);
                System.Data.DataSet ds2 = new System.Data.DataSet();
                this.sqlCon.Open();
                da2.Fill(ds2);
                this.sqlCon.Close();

                
                // Mail is sent only when a table came back and at least one friend address was
                // given. Rows.Count is not checked, so a table with no rows throws on Rows[0] and
                // is wrapped.
                if (ds2.Tables.Count > 0 && friendEmails != null && friendEmails.Count > 0)
                {
                    string firstName = Convert.ToString(ds2.Tables[0].Rows[0]["FirstName"]);
                    string lastName = Convert.ToString(ds2.Tables[0].Rows[0]["LastName"]);

                    // Email to friends
                    System.Collections.Generic.Dictionary<string, string> d = new System.Collections.Generic.Dictionary<string, string>();
                    // Calling ToString on a missing appSettings key throws, and by this point the
                    // HearFrom update has already been written. ExampleLink is the configured page
                    // URL with "/sample/3" appended.
                    d.Add("ExampleLink", System.Configuration.ConfigurationManager.AppSettings["PreferredAgentPage_URL"].ToString() + "/sample/3");
                    d.Add("LoginUrl", System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString());
                    d.Add("FirstName", firstName);
                    d.Add("LastName", lastName);
                    Brarolio.Email_Service.DTO.EmailDTO e = new Brarolio.Email_Service.DTO.EmailDTO();
                    e.Type = "PreferredAgentTellFriend";
                    // All friend addresses go into ToList of a single EmailDTO, so one SendEmail
                    // call covers the whole list with the same name and link parameters.
                    e.ToList = friendEmails;
                    e.Parameters = d;
                    Brarolio.Email_Service.EmailService emailService = new Brarolio.Email_Service.EmailService();
                    emailService.SendEmail(e);
                }

                response.RData = "Success";
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Cancels a pending signup by passing UserID and PPToken to one procedure. No
        /// billing-agreement call is made here.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<string> CancelSignupPreferredAgent(string userID, string token)
        {
            Brarolio.Service_DTO.CustomResponse<string> response = new Brarolio.Service_DTO.CustomResponse<string>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_CancelSignup", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                myCmd.Parameters.Add(new SqlParameter { ParameterName = "PPToken", Value = token, DbType = System.Data.DbType.String });

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                response.RData = "Success";
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false 
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Lists sales persons from the first table as name and user ID pairs. RData is null if the
        /// procedure returns no table and an empty list if the table has no rows.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentSalesPerson>> FetchSalesPersons()
        {
            Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentSalesPerson>> response = new Brarolio.Service_DTO.CustomResponse<System.Collections.Generic.List<PreferredAgentSalesPerson>>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_FetchSalesPersons", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
     
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                System.Collections.Generic.List<PreferredAgentSalesPerson> retList = null;
                if (ds.Tables.Count > 0)
                {
                    retList = new System.Collections.Generic.List<PreferredAgentSalesPerson>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++ )
                    {
                        System.Data.DataRow myrow = ds.Tables[0].Rows[i];
                        PreferredAgentSalesPerson person = new PreferredAgentSalesPerson();
                        // ToString on a DBNull column yields an empty string, so null names or IDs
                        // come through as "" rather than throwing.
                        person.name = myrow["Name"].ToString();
                        person.userID = myrow["UserID"].ToString();
                        retList.Add(person);
                    }
                }

                response.RData = retList;
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false 
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }
        
        /// <summary>
        /// Finds the user's current agent record, matched by userID, nickname or both, each sent
        /// only when non-empty. It returns the first row that qualifies through an active event, an
        /// enabled broker arrangement or a live billing agreement, and RData null when no row
        /// qualifies.
        /// </summary>
        public Brarolio.Service_DTO.CustomResponse<PreferredAgent> FetchPreferredAgentForUser(string userID, string nickname)
        {
            Brarolio.Service_DTO.CustomResponse<PreferredAgent> response = new Brarolio.Service_DTO.CustomResponse<PreferredAgent>();

            response.RData = null;
            response.Status = Status.Failed;

            try
            {
                System.Data.SqlClient.SqlCommand myCmd = new System.Data.SqlClient.SqlCommand("Proc_Grid_PreferredAgent_FetchForUser", this.sqlCon);
                myCmd.CommandType = System.Data.CommandType.StoredProcedure;
                if (!string.IsNullOrEmpty(userID))
                {
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "UserID", Value = userID, DbType = System.Data.DbType.String });
                }
                if (!string.IsNullOrEmpty(nickname))
                {
                    myCmd.Parameters.Add(new SqlParameter { ParameterName = "Nickname", Value = nickname, DbType = System.Data.DbType.String });
                }

                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCmd);
                System.Data.DataSet ds = new System.Data.DataSet();
                this.sqlCon.Open();
                da.Fill(ds);
                this.sqlCon.Close();

                PreferredAgent agent = null;
                if (ds.Tables.Count > 0)
                {
                    for (int k = 0; k < ds.Tables[0].Rows.Count; k++)
                    {
                        System.Data.DataRow myrow = ds.Tables[0].Rows[k];

                        string status = Convert.ToString(myrow["Status"]);

                        bool isValidPA = false;
                        // Event check: the row qualifies when the event is enabled and the current
                        // local time lies inclusively between the parsed start and end. An end
                        // value with no time part parses to midnight, so the window closes as that
                        // day begins.
                        if (Convert.ToBoolean(myrow["EventIsEnabled"]))
                        {
                            string startDate = Convert.ToString(myrow["EventStartDate"]);
                            string endDate = Convert.ToString(myrow["EventEndDate"]);
                            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
                            {
                                // DateTime.Parse uses the current culture and throws on text it
                                // cannot read, which aborts the whole lookup through the wrapped
                                // exception.
                                DateTime startD = DateTime.Parse(startDate);
                                DateTime endD = DateTime.Parse(endDate);
                                if (startD.Ticks <= DateTime.Now.Ticks && DateTime.Now.Ticks <= endD.Ticks)
                                {
                                    isValidPA = true;
                                }
                            }
                        }

                        bool isValidPBA = false;
                        // Broker check: applies only to rows whose Status is "InBroker" and needs
                        // both broker flags true; Convert.ToBoolean throws if either is DBNull.
                        if (status == "InBroker")
                        {
                            isValidPBA = Convert.ToBoolean(myrow["PreferredBrokerIsEnabled"]) && Convert.ToBoolean(myrow["PreferredBrokerAgentIsEnabled"]);
                        }

                        bool isValid = false;
                        string pAgreementID = Convert.ToString(myrow["PPAgreementID"]);
                        string pStatus = "";
                        // The agreement status is fetched for every row that has an agreement ID,
                        // even when Status is not "Executed", so ppStatus is filled for any
                        // returned agent that has an agreement.
                        if (!string.IsNullOrEmpty(pAgreementID))
                        {
                            PreferredAgentPaypal paypal = new PreferredAgentPaypal();
                            pStatus = paypal.GetStatusOfBillingAgreement(pAgreementID);
                            if (status == "Executed")
                            {
                                // Subscription check: Status must be "Executed" and the agreement
                                // status "Pending" or "Active"; any other combination leaves
                                // isValid false.
                                if (pStatus == "Pending" || pStatus == "Active")
                                {
                                    isValid = true;
                                }
                            }
                        }

                        if (isValidPA || isValidPBA || isValid)
                        {
                            agent = new PreferredAgent();
                            agent.paID = Convert.ToString(myrow["PreferredAgentID"]);
                            agent.userID = Convert.ToString(myrow["UserID"]);
                            // Type comes from the row's own Type when the subscription or broker
                            // check passed. EventType is used only when the event window alone
                            // qualified, for example isValidPA true with both others false.
                            agent.type = isValid || isValidPBA ? Convert.ToInt32(myrow["Type"]) : Convert.ToInt32(myrow["EventType"]);
                            agent.amount = Convert.ToString(myrow["Amount"]);
                            agent.status = status;
                            agent.discountCodeID = Convert.ToString(myrow["DiscountCodeID"]);
                            agent.hearFrom = Convert.ToString(myrow["HearFrom"]);
                            agent.ppPlanID = Convert.ToString(myrow["PPPlanID"]);
                            agent.ppAgreementID = pAgreementID;
                            agent.ppToken = Convert.ToString(myrow["PPToken"]);
                            agent.ppStatus = pStatus;
                            // The four light-box flags map DBNull to false explicitly, because
                            // Convert.ToBoolean would throw on DBNull while the string fields
                            // above already map it to "".
                            agent.lightBoxBrandedWebPage = myrow["LightBoxBrandedWebPage"] != System.DBNull.Value ? Convert.ToBoolean(myrow["LightBoxBrandedWebPage"]) : false;
                            agent.lightBoxPreferredAgentPage = myrow["LightBoxPreferredAgentPage"] != System.DBNull.Value ? Convert.ToBoolean(myrow["LightBoxPreferredAgentPage"]) : false;
                            agent.lightBoxForce = myrow["LightBoxForce"] != System.DBNull.Value ? Convert.ToBoolean(myrow["LightBoxForce"]) : false;
                            agent.lightBoxLeadNotification = myrow["LightBoxLeadNotification"] != System.DBNull.Value ? Convert.ToBoolean(myrow["LightBoxLeadNotification"]) : false;
                            agent.nickname = Convert.ToString(myrow["Nickname"]);
                            agent.name = Convert.ToString(myrow["Name"]);
                            agent.bioVideoUrl = Convert.ToString(myrow["BioVideoUrl"]);
                            agent.bioVideoSDUrl = Convert.ToString(myrow["BioVideoSDUrl"]);
                            agent.bioHeroUrl = Convert.ToString(myrow["BioHeroUrl"]);
                            // Stops at the first qualifying row, so the procedure's row order
                            // decides which record is returned when several qualify.
                            break;
                        }
                    }
                }

                // A null agent is still reported with RCode "Success", so callers tell "no agent"
                // from an error by RData, not by RCode.
                response.RData = agent;
                response.RCode = "Success";
            }
            catch (Brarolio.Helper.CustomApplicationException custException)
            {
                response.RCode = custException.Message;
                throw new Brarolio.Helper.CustomApplicationException(Brarolio.Helper.ErrorTypeKeyEnum.GenericException.ToString(), custException)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            catch (System.Exception tecnhicalException)
            {
                response.RCode = tecnhicalException.Message;
                throw new Brarolio.Helper.CustomApplicationException(ErrorTypeKeyEnum.GenericException.ToString(), tecnhicalException) 
                {
                    IsApplicationError = false,
                    IsHandled = false 
                };
            }
            finally
            {
                if (this.sqlCon != null)
                {
                    if (this.sqlCon.State != System.Data.ConnectionState.Closed ||
                        (this.sqlCon.State == System.Data.ConnectionState.Open || this.sqlCon.State == System.Data.ConnectionState.Broken))
                    {
                        this.sqlCon.Close();
                        this.sqlCon.Dispose();
                    }
                }
            }

            return response;
        }
    }
}
