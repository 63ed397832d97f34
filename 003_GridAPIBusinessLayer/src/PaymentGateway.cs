/*
 * Runs the Stripe side of subscriptions and shoot (work order) payments, plus the notification
 * mail that follows them. Entry methods first look up prices, licences, stored customers or
 * connected accounts through Grid_PaymentDataAccessLayer and Grid_APIDataAccessLayer. They then
 * create Stripe customers or charges and hand the Stripe result back to the data layer to be
 * recorded, and only after recording do they send mail. Mail methods fill numbered template
 * parameters and pass a BOS_EmailDTO to the email service; invoice mail also builds an HTML
 * invoice, themes it with the firm's white-label colours and logo, and converts it to a PDF
 * attachment. Results travel in WorkOrderResponse objects whose Data string often carries a status
 * code rather than a value, and most failures are logged and rethrown as
 * CustomApplicationException. The class holds no fields, so each call creates its own service and
 * data-layer objects.
 */
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using Stripe;
using System;
using System.Collections.Generic;
using BOS_UserManagementDTO;
using BOS_CalendarDataAccessLayer;

using System.Configuration;
using System.Net;
using BOS_EmailDTO = Brarolio_Email.BrarolioExt_EmailDTO;
using BOS_EmailService_ArtistPro = Brarolio_Email.BrarolioExt_EmailService_Ent;


namespace Grid_API.BusinessLayer
{
    public partial class PaymentGateway
    {
        /// <summary>
        /// Charges a fixed 1500 in the smallest currency unit (15.00 USD) straight from a
        /// single-use card token, capturing at once, and returns Stripe's charge object. Nothing is
        /// recorded in the data layer here, and Stripe errors propagate to the caller.
        /// </summary>
        public StripeCharge MakePayment(string stripeToken)
        {
            var chargeOptions = new StripeChargeCreateOptions()
            {
                Amount = 1500,
                Currency = "usd",
                Description = "Artist Pro: Registered for Base Package",
                SourceTokenOrExistingSourceId = stripeToken,
                Capture = true,
                Destination = ""

            };
            var chargeService = new StripeChargeService();
            StripeCharge stripeCharge = chargeService.Create(chargeOptions);
            return stripeCharge;
        }

        /// <summary>
        /// Creates a Stripe customer from a card token, picks the subscription plan from the firm's
        /// stored licence and, when Stripe accepts the customer, returns whatever
        /// BasePackagePurchased gives back. Stripe rejections do not throw. They come back as a
        /// response whose Data holds a code from 100 to 105, or 500 for an unlisted error type, and
        /// whose Message holds Stripe's text. A token lookup that returns null gives code 107, and
        /// other exceptions are logged and rethrown.
        /// </summary>
        public WorkOrderResponse<string> BaseSubscription(string stripeTokenId,ArtistFirmDTO registrationObj) {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {
                StripeToken stripeToken = null;
                try
                {
                    var tokenService = new StripeTokenService();
                    // Fetching the token first makes an unknown token fail before any customer is
                    // created. The token object is also passed on to BasePackagePurchased. A
                    // failure here is rethrown unchanged to the outer catch, which rethrows it
                    // again.
                    stripeToken = tokenService.Get(stripeTokenId);
                }
                catch (Exception ex) {
                    throw ex;
                }
                if (stripeToken != null)
                {

                    Grid_PaymentDataAccessLayer grid_PaymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
                    // The licence string comes from the data layer, keyed by the registering user,
                    // and decides the plan below. It is compared exactly, including case and
                    // spelling.
                    string license = grid_PaymentDataAccessLayer.GetFirmLicense(registrationObj.UserID);
                    // Description is read from registrationObj before the licence branch
                    // overwrites it. The Stripe customer therefore keeps the caller's description,
                    // while the record later passed to BasePackagePurchased carries the package
                    // description.
                    var customerOptions = new StripeCustomerCreateOptions()
                    {
                        Email = registrationObj.EmailID,
                        Description = registrationObj.Description,
                        SourceToken = stripeTokenId,
                        
                    };
                    // Each known licence maps to a plan id read from appSettings and sets
                    // LicenseType and Description on the registration. For any other licence value
                    // none of these branches run: PlanId stays unset, LicenseType stays as the
                    // caller gave it, and the customer is created without a plan.
                    if (license == "BASE")
                    {
                        customerOptions.PlanId = ConfigurationManager.AppSettings["individualLicencePlan"];
                        registrationObj.LicenseType = license;
                        registrationObj.Description = "Artist Pro: Subscribed to Base Package";
                    }
                    else if (license == "PROFFESIONAL")
                    {
                        customerOptions.PlanId  = ConfigurationManager.AppSettings["professionalLicencePlan"];
                        registrationObj.LicenseType = license;
                        registrationObj.Description = "Artist Pro: Subscribed to Professional Package";
                    }
                    else if (license == "STANDARD")
                    {
                        customerOptions.PlanId =ConfigurationManager.AppSettings["businessLicencePlan"];
                        registrationObj.LicenseType = license;
                        registrationObj.Description = "Artist Pro: Subscribed to Business Package";
                    }

                    // Passing PlanId together with SourceToken asks Stripe to attach the card and
                    // subscribe the new customer to that plan in one call, so a card decline
                    // surfaces on this Create.
                    var customerService = new StripeCustomerService();
                    StripeCustomer stripeCustomer = null;
                    try
                    {
                        stripeCustomer = customerService.Create(customerOptions);
                    }
                    catch (StripeException ex)
                    {
                        ExceptionUtility.LogException(ex);
                        // Maps Stripe's error type to a numeric string in Data: card error 100,
                        // rate limit 101, invalid request 102, API error 103, connection 104,
                        // authentication 105, anything else 500. stripeCustomer stays null, so
                        // recording is skipped and this response is returned.
                        switch (ex.StripeError.ErrorType)
                        {
                            case "StripeCardError":
                                response.Message = ex.Message;
                                response.Data = "100";
                                break;
                            case "RateLimitError":
                                response.Message = ex.Message;
                                response.Data = "101";
                                break;
                            case "StripeInvalidRequestError":
                                response.Message = ex.Message;
                                response.Data = "102";
                                break;
                            case "StripeAPIError":
                                response.Message = ex.Message;
                                response.Data = "103";
                                break;
                            case "StripeConnectionError":
                                response.Message = ex.Message;
                                response.Data = "104";
                                break;
                            case "StripeAuthenticationError":
                                response.Message = ex.Message;
                                response.Data = "105";
                                break;
                            default:
                                response.Message = ex.Message;
                                response.Data = "500";
                                break;

                        }
                    }
                    catch (Exception ex) {
                        response.Message = ex.Message;
                        response.Data = "106";
                        ExceptionUtility.LogException(ex);
                        throw ex;
                    }
                    // Only a created customer leads to recording. The data layer gets the updated
                    // registration, the token and the customer, and its response replaces the one
                    // built here.
                    if (stripeCustomer != null)
                    {
                        try
                        {
                            return grid_PaymentDataAccessLayer.BasePackagePurchased(registrationObj, stripeToken, stripeCustomer);

                        }
                        catch (Exception ex) {
                            ExceptionUtility.LogException(ex);
                            throw ex;
                            
                        }
                    }

                }
                else {
                    // Reached only if the token service returns null rather than throwing. Data
                    // 107 marks the missing token, and an ArgumentNullException is logged so the
                    // case leaves a trace.
                    response.Message = "Token Not found";
                    response.Data = "107";
                    ExceptionUtility.LogException(new ArgumentNullException());
                }

            }
            catch (Exception ex) {
                throw ex;
            }
            return response;
        }

        /// <summary>
        /// Loads the user's stored Stripe links (connected account id and customer id) from the
        /// data layer and fetches the live objects from Stripe, returning whichever exist in one
        /// ConnectedAccountDetailFromStripe. Either part is skipped when its stored id is empty,
        /// and both are skipped when no record is found. The result can therefore be an empty
        /// detail object rather than null. Stripe and other failures while fetching are logged and
        /// thrown as CustomApplicationException.
        /// </summary>
        public WorkOrderResponse<ConnectedAccountDetailFromStripe> GetConnectedAccount(string tokenId, string UserId)
        {
            WorkOrderResponse<ConnectedAccountDetailFromStripe> responce = new WorkOrderResponse<ConnectedAccountDetailFromStripe>();
            ConnectedAccountDetailFromStripe stripeDetail = new ConnectedAccountDetailFromStripe();
            WorkOrderResponse<ConnectedAccount> connectedAccount = new WorkOrderResponse<ConnectedAccount>();
            try
            {
                try
                {
                    // The first argument is passed empty, so the lookup uses the token id and user
                    // id. MakeShootPayment calls the same method the other way round, with a
                    // client id and an empty token id.
                    connectedAccount = new Grid_PaymentDataAccessLayer().GetConnectedAccount("", tokenId, UserId);

                }
                catch (Exception ex) {
                    throw ex;
                }
                // No stored record leaves Data null, and the method returns an empty detail
                // object.
                if (connectedAccount.Data != null)
                {
                    // The account is looked up only when a stored account exists and its
                    // StripeUserId is non-empty.
                    if (connectedAccount.Data.StripeAccount != null && !string.IsNullOrEmpty(connectedAccount.Data.StripeAccount.StripeUserId))
                    {
                        var accountService = new StripeAccountService();
                        try
                        {
                            var account = accountService.Get(connectedAccount.Data.StripeAccount.StripeUserId);

                            if (account != null) {
                                stripeDetail.account = account;
                            }
                           

                        }
                        catch (StripeException ex)
                        {
                            ExceptionUtility.LogException(ex);
                            string errorCode = "";
                            // Each case stores the same exception message, so the text does not
                            // depend on the error type. The message is placed on responce, but the
                            // method then leaves through the throw, and the caller receives only
                            // the wrapped exception.
                            switch (ex.StripeError.ErrorType)
                            {
                                case "StripeCardError":
                                    errorCode = ex.Message;

                                    break;
                                case "RateLimitError":
                                    errorCode = ex.Message;
                                   
                                    break;
                                case "StripeInvalidRequestError":
                                    errorCode = ex.Message;
                                    break;
                                case "StripeAPIError":
                                    errorCode = ex.Message;
                                    break;
                                case "StripeConnectionError":
                                    errorCode = ex.Message;
                                    break;
                                case "StripeAuthenticationError":
                                    errorCode = ex.Message;
                                    break;
                                default:
                                    errorCode = ex.Message;
                                    break;
                            }
                            responce.Message = errorCode;
                            throw new CustomApplicationException("SQLException", ex)
                            {
                                IsApplicationError = true,
                                IsHandled = false
                            };
                        }
                        catch (Exception ex) {
                            ExceptionUtility.LogException(ex);
                            throw new CustomApplicationException("SQLException", ex)
                            {
                                IsApplicationError = true,
                                IsHandled = false
                            };
                        }
                    }
                    // The customer is fetched independently of the account, so a user can end up
                    // with an account only, a customer only, both or neither.
                    if (connectedAccount.Data.StripeCustomerDetail != null && !string.IsNullOrEmpty(connectedAccount.Data.StripeCustomerDetail.CustomerId)) {
                        var customerService = new StripeCustomerService();
                        try
                        {
                            var customer = customerService.Get(connectedAccount.Data.StripeCustomerDetail.CustomerId);
                            if (customer != null) {
                                stripeDetail.customer = customer;
                            }
                        }
                        catch (Exception ex) {
                            ExceptionUtility.LogException(ex);
                            throw new CustomApplicationException("SQLException", ex)
                            {
                                IsApplicationError = true,
                                IsHandled = false
                            };
                        }
                    }

                }

                // On the non-throwing path Data is set to the detail object even when nothing was
                // fetched.
                responce.Data = stripeDetail;
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
                throw ex;
            }
            return responce;
        }

        /// <summary>
        /// Charges the firm's stored Stripe customer for a new shoot unless free tours remain or
        /// the computed price is zero, then records the payment and sends mail according to
        /// Opstatus. The price comes from a per-firm tour price when one is set; otherwise a
        /// user-type rule picks 0 or 1200 cents. Stripe charge failures do not throw: they return
        /// Data "1" with Stripe's message, and nothing is recorded. Data-layer failures on the paid
        /// path are logged and thrown as CustomApplicationException.
        /// </summary>
        public WorkOrderResponse<string> WorkOrderPayment(WorkOrder_Payment workOrderObj,string token) {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            // The free-tour count is fetched outside any try, so a failure here propagates
            // unwrapped. A null Data leaves freeToursLeft at 0, which counts as no free tours
            // left.
            WorkOrderResponse<FreeToursDTO> freeTours= new Grid_APIDataAccessLayer().FetchFirmFreeTours(workOrderObj.ArtistFirmId);
            int  AmounttoBeChargedFromUser = 0;
            int freeToursLeft = 0;
            if (freeTours.Data != null) {
                freeToursLeft = freeTours.Data.FreeToursLeft;
            }
            try
            {

                CustomResponse<string> freeToursObj = new CustomResponse<string>();
                // RCode carries the firm's tour price in whole dollars as a string; an empty
                // string means there is no firm-specific price.
                freeToursObj= new Grid_APIDataAccessLayer().FetchTourPriceById(workOrderObj.ArtistFirmId);
                if (freeToursObj.RCode!= "")
                {
                    // Dollars become cents for Stripe: RCode "25" gives 25 * 100 = 2500.
                    // Convert.ToInt16 throws on text that is not a whole number or exceeds 32767,
                    // and the catch below wraps that exception.
                    AmounttoBeChargedFromUser = Convert.ToInt16(freeToursObj.RCode)*100;
                }
                else
                {
                    // IndexOf greater than 1 matches only when BLMIN starts at position 2 or
                    // later. "XXBLMIN" gives 2 and a zero price, while a UserType starting with
                    // BLMIN gives 0 and falls through to 1200 cents (12.00 USD).
                    if (workOrderObj.UserType != null && workOrderObj.UserType.IndexOf("BLMIN") > 1)
                    {
                        AmounttoBeChargedFromUser = 0;
                    }
                    else
                    {
                        AmounttoBeChargedFromUser = 1200;
                    }
                }
            }
            catch (Exception ex) {
                ExceptionUtility.LogException(ex);
                // A failed price lookup or an unconvertible price stops the method before any
                // charge, wrapped as a non-application error.
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            // Charging needs both conditions. With freeToursLeft 0 and amount 1200 the paid path
            // runs; with a free tour left, or with an amount of 0, the else branch records a free
            // shoot instead.
            if (freeToursLeft < 1 && AmounttoBeChargedFromUser>0)
            {
                string customerId = "";
                try
                {
                    // The response object is reused. After this call its Data holds the customer
                    // id, which differs from "1", so the later check passes unless the charge path
                    // overwrites Data with "1".
                    response = new Grid_PaymentDataAccessLayer().GetCustomerId(workOrderObj.Userid);
                    customerId = response.Data;
                }
                catch (Exception ex) {
                    ExceptionUtility.LogException(ex);
                    throw new CustomApplicationException("GenericException", ex)
                    {
                        IsApplicationError = false,
                        IsHandled = false
                    };
                }
                // An empty or null customer id means no stored customer. In that case the method
                // returns Data "1" with "No detail found" and charges nothing.
                if (!string.IsNullOrEmpty(customerId))
                {
                    // The charge uses the stored customer's default source instead of a token, so
                    // no card details are needed at this point.
                    var chargeOptions = new StripeChargeCreateOptions()
                    {
                        Amount = AmounttoBeChargedFromUser,
                        Currency = "usd",
                        Description = "Artist Pro:Shoot Created:" + workOrderObj.WorkOrderTitle,
                        CustomerId = customerId
                    };
                    StripeCharge stripeCharge = null;
                    var chargeService = new StripeChargeService();
                    try
                    {
                        try
                        {
                            stripeCharge = chargeService.Create(chargeOptions);
                        }
                        catch (StripeException ex)
                        {
                            // Every Stripe error type sets Data to "1" with Stripe's message. The
                            // exception is not rethrown and stripeCharge stays null, so the Data
                            // check below skips recording and mail.
                            switch (ex.StripeError.ErrorType)
                            {
                                case "StripeCardError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                case "RateLimitError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                case "StripeInvalidRequestError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                case "StripeAPIError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                case "StripeConnectionError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                case "StripeAuthenticationError":
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;
                                default:
                                    response.Data = "1";
                                    response.Message = ex.Message;
                                    break;

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only non-Stripe exceptions from Create reach here, because the inner
                        // catch absorbs StripeException without rethrowing.
                        ExceptionUtility.LogException(ex);
                        throw new CustomApplicationException("GenericException", ex)
                        {
                            IsApplicationError = false,
                            IsHandled = false
                        };
                    }
                    // "1" is the failure marker; a successful charge leaves Data as the customer
                    // id from GetCustomerId.
                    if (response.Data != "1")
                    {
                        try
                        {
                            // Recording happens before any mail, and its response becomes the
                            // method's result; mail outcomes do not change it.
                            response= new Grid_PaymentDataAccessLayer().NewShootPayement(workOrderObj, stripeCharge);
                            SentMailStatus isSent = new SentMailStatus();
                            // "add" sends the invoice mails to agent and artist plus the payment
                            // receipt, "artistpay" sends only the receipt, and any other Opstatus
                            // records the payment with no mail. The receipt amount uses integer
                            // division, so a 1250-cent charge is reported as 12.
                            if (workOrderObj.Opstatus == "add")
                            {
                                SendMailToArtistNAgent(workOrderObj);
                                SendMailToArtisForPaymentSuccess(workOrderObj, (stripeCharge.Amount / 100));
                            }
                            else if (workOrderObj.Opstatus == "artistpay")
                            {
                                SendMailToArtisForPaymentSuccess(workOrderObj, (stripeCharge.Amount / 100));
                            }
                        }
                        catch (Exception ex) {
                            ExceptionUtility.LogException(ex);
                            throw new CustomApplicationException("GenericException", ex)
                            {
                                IsApplicationError = false,
                                IsHandled = false
                            };
                        }
                        
                    }
                }
                else
                {
                    response.Message = "No detail found";
                    response.Data = "1";
                }
            }
            else
            {
                // On the free path there is no Stripe call. The data layer records the free shoot,
                // then the invoice mails go out. SendMailToArtistNAgent catches its own
                // exceptions, so mail trouble does not alter the returned response.
                response = new Grid_PaymentDataAccessLayer().FreeShootPayement(workOrderObj);
                SentMailStatus isSent = new SentMailStatus();
                SendMailToArtistNAgent(workOrderObj);
            }
            return response;
        }

        /// <summary>
        /// Serves a payer with no stored customer. It validates the card token, creates a new
        /// Stripe customer from it with the given email and description, and prices the shoot by
        /// the same rule as WorkOrderPayment. It then charges that customer and records charge,
        /// customer and token together. Free tours are not consulted here. Token, customer and
        /// charge failures are logged and thrown as CustomApplicationException, while failures
        /// after the charge are reported in the response instead.
        /// </summary>
        public WorkOrderResponse<string> WorkOrderPaymentFromToken(WorkOrder_Payment workOrderObj, string token,string email,string description)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();

            StripeToken stripeToken = null;
            try
            {
                var tokenService = new StripeTokenService();
                // Retrieving the token before creating the customer makes an invalid token fail
                // early, and the retrieved token is kept for the recording call.
                stripeToken = tokenService.Get(token);
            }
            catch(Exception ex) {
                response.Data = "1";
                response.Message = "Something went wrong";
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            if (stripeToken != null)
            {
                // A new customer is created on every call with the token attached as its source,
                // so the charge below can reference CustomerID.Id.
                var customerOptions = new StripeCustomerCreateOptions()
                {
                    Email = email,
                    Description = description,
                    SourceToken = token
                };
                var customerService = new StripeCustomerService();
                StripeCustomer CustomerID = null;
                try
                {
                    CustomerID = customerService.Create(customerOptions);
                }
                catch (StripeException ex)
                {
                    response.Data = "1";
                    response.Message = ex.Message;
                    ExceptionUtility.LogException(ex);
                    throw new CustomApplicationException("GenericException", ex)
                    {
                        IsApplicationError = false,
                        IsHandled = false
                    };
                }
                catch (Exception ex) {
                    response.Data = "1";
                    response.Message = "Something went wrong";
                    ExceptionUtility.LogException(ex);
                    throw new CustomApplicationException("GenericException", ex)
                    {
                        IsApplicationError = false,
                        IsHandled = false
                    };
                }
                if (CustomerID != null)
                {

                    // pay for the shoot 
               
                    int AmounttoBeChargedFromUser = 0;
                    try {

                        CustomResponse<string> freeToursObj = new CustomResponse<string>();
                        // Same pricing rule as WorkOrderPayment: the firm tour price in dollars
                        // times 100, otherwise 0 or 1200 cents depending on UserType.
                        freeToursObj = new Grid_APIDataAccessLayer().FetchTourPriceById(workOrderObj.ArtistFirmId);
                        if (freeToursObj.RCode != "")
                        {
                            AmounttoBeChargedFromUser = Convert.ToInt16(freeToursObj.RCode) * 100;
                        }
                        else
                        {
                            if (workOrderObj.UserType != null && workOrderObj.UserType.IndexOf("BLMIN") > 1)
                            {
                                AmounttoBeChargedFromUser = 0;
                            }
                            else
                            {
                                AmounttoBeChargedFromUser = 1200;
                            }
                        }
                    }
                    catch (Exception ex) {
                        ExceptionUtility.LogException(ex);
                        throw new CustomApplicationException("GenericException", ex)
                        {
                            IsApplicationError = false,
                            IsHandled = false
                        };
                    }

                    // The amount is charged against the customer just created, so the card is
                    // reached through that customer rather than by using the token as a direct
                    // source.
                    var chargeOptions = new StripeChargeCreateOptions()
                    {
                        Amount = AmounttoBeChargedFromUser,
                        Currency = "usd",
                        Description = "Artist Pro:Shoot Created:" + workOrderObj.WorkOrderTitle,
                        CustomerId = CustomerID.Id
                    };
                    var chargeService = new StripeChargeService();

                    StripeCharge stripeCharge = null;
                    try
                    {
                        stripeCharge = chargeService.Create(chargeOptions);
                    }
                    catch (StripeException ex)
                    {
                        response.Data = "1";
                        response.Message = ex.Message;
                        ExceptionUtility.LogException(ex);
                        throw new CustomApplicationException("GenericException", ex)
                        {
                            IsApplicationError = false,
                            IsHandled = false
                        };
                    }
                    catch (Exception ex) {
                        response.Data = "1";
                        response.Message = "Something went wrong";
                        ExceptionUtility.LogException(ex);
                        throw new CustomApplicationException("GenericException", ex)
                        {
                            IsApplicationError = false,
                            IsHandled = false
                        };
                    }
                    // The charge already exists at this point and this block only records and
                    // mails. A failure here still leaves the customer charged, while the response
                    // reports "Something went wrong".
                    if (stripeCharge != null) {
                        try
                        {
                            // send mail also 
                            response = new Grid_PaymentDataAccessLayer().NewShootPayementFromToken(workOrderObj, stripeCharge, CustomerID, stripeToken);
                            SentMailStatus isSent = new SentMailStatus();
                            SentMailStatus mailstatus = SendMailToArtistNAgent(workOrderObj);
                            // Data "0" and the success text are set after recording and replace
                            // whatever the data layer returned. They are downgraded to "1" only
                            // when the mail status is 0; a status of 1 or 2 keeps the success
                            // result.
                            response.Data = "0";
                            response.Message = "Payment was succesfull";
                            if (mailstatus.IsMailSent == 0)
                            {
                                response.Data = "1";
                                response.Message = "Failed to send mail";
                            }

                        }
                        catch (Exception ex)
                        {
                            // The exception is neither logged nor rethrown here, so the response
                            // text is the only sign of the failure.
                            response.Data = "1";
                            response.Message = "Something went wrong";

                        }

                    }
                    
                }
            }
            else
            {
                response.Message = "No detail found";
                response.Data = "1";
            }
            return response;
        }

        #region emailsend 

        /// <summary>
        /// Sends the shoot invoice mails, one to the work order's customer (agent) and one to the
        /// artist, each with the invoice PDF attached. The agent mail depends on IsAgentPayed: a
        /// paid work order gets a confirmation, otherwise a payment request. Every exception raised
        /// inside the outer try is caught, so the method returns a status instead of throwing: 0
        /// for failure, 1 when one mail went out, 2 when both did.
        /// </summary>
        public SentMailStatus SendMailToArtistNAgent(WorkOrder_Payment workOrderObj)
        {
            SentMailStatus mailStatus = new SentMailStatus();
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            try
            {
                string pdfPath = "";
                Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
                Grid_APIDataAccessLayer gridDataAccess = new Grid_APIDataAccessLayer();


                try
                {
                    // "CUST" asks for the customer tied to the work order. A failure here is
                    // wrapped and thrown, but it lands in this method's outer catch, which returns
                    // status 0 without sending anything.
                    cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(workOrderObj.WorkOrderId,null, "CUST");
                }
                catch (Exception ex) {
                    mailStatus.IsMailSent = 0;
                    mailStatus.Message = "Exception in fetching customer details";
                    ExceptionUtility.LogException(ex);
                    throw new CustomApplicationException("GenericException", ex)
                    {
                        IsApplicationError = false,
                        IsHandled = false
                    };
                }
                WorkOrderResponse<List<WorkOrderViewDTO>> workorderResponse = new WorkOrderResponse<List<WorkOrderViewDTO>>();
                try {
                    // "VIEW" with the work order and client ids returns a list, and only its first
                    // row is used for the invoice and the mail parameters.
                    workorderResponse = gridDataAccess.FetchWorkOrderDetails(workOrderObj.WorkOrderId, workOrderObj.ClientId, "VIEW");
                    // The PDF is built only when both fetches report their exact success messages
                    // and at least one row exists. Otherwise pdfPath stays empty, and the mails
                    // below are still attempted with an empty attachment path.
                    if (workorderResponse.Message == "WorkOrder details fetched succesfully" && cusResponse.Message == "Fetched Succesfully")
                    {
                        if (workorderResponse.Data.Count > 0)
                        {
                            pdfPath = PrepareInvoicePDF(cusResponse.Data, workorderResponse.Data[0]);
                        }

                    }
                    else
                    {
                        mailStatus.IsMailSent = 0;
                        mailStatus.Message = "Exception in fetching work Order details";
                    }

                }
                catch (Exception ex)
                {
                    mailStatus.IsMailSent = 0;
                    mailStatus.Message = "Exception in fetching work Order details";
                }
                // send mail 

                try
                {
                    bool isSent;
                    // IsAgentPayed is a string here and only "true" or "True" count as paid. Any
                    // other value, including null, takes the payment-request branch.
                    if (workOrderObj.IsAgentPayed == "true" || workOrderObj.IsAgentPayed == "True")
                    {
                        // send mail to artist & to agent that shoot is confirmed  BOS_ArtistPro_Agent_ShootInvoice
                        isSent = SendMailToAgentForWorkOrderSuccess(cusResponse.Data, workorderResponse.Data[0], pdfPath);
                        if (isSent == true)
                        {
                            mailStatus.IsMailSent = 1;
                            mailStatus.Message = "Mail has been sent to agent";
                        }
                    }
                    else
                    {
                        // Send Mail to agent for pmt and artist to confirm the shoot ,BOS_ArtistPro_Agent_PaymentLink
                        isSent = SendMailToAgentForPayement(cusResponse.Data, workorderResponse.Data[0],pdfPath);
                        if (isSent == true)
                        {
                            mailStatus.IsMailSent = 1;
                            mailStatus.Message = "Mail has been sent to agent";
                        }
                    }
                    // The artist mail is sent after the agent mail. The mail helpers return true
                    // or throw, so an agent failure skips the artist mail. A work order list with
                    // no rows also throws on Data[0]; both cases end in status 0.
                    bool isArtistSent = SendMailToArtistAdmin(workOrderObj, workorderResponse.Data[0],pdfPath);
                    if (isArtistSent == true)
                    {
                        mailStatus.IsMailSent = 1;
                        mailStatus.Message = "Mail has been sent to artist";
                    }
                    // Both flags are true only when both sends returned, which gives status 2.
                    if (isSent == true && isArtistSent==true)
                    {
                        mailStatus.IsMailSent = 2;
                        mailStatus.Message = "Mail has been sent to both artist and agent";
                    }
                  
                }
                catch
                {
                    // Any exception from either send ends here as status 0, even if the agent mail
                    // had already gone out.
                    mailStatus.IsMailSent = 0;
                    mailStatus.Message = "Exception in sending mail";
                }
            }
            catch (Exception ex) {
                mailStatus.IsMailSent = 0;
                mailStatus.Message = "Exception in sending mail";
            }
            return mailStatus;
        }

        /// <summary>
        /// Wraps the invoice body from PrepareInvoiceTemplate in an HTML document and asks the data
        /// layer to convert it to a PDF named after the work order, returning the file path it
        /// gives back. A failed conversion is logged and yields null, which the mail methods then
        /// store as the attachment path.
        /// </summary>
        public string PrepareInvoicePDF(CustomerDetailForMail cusData, WorkOrderViewDTO workOrderObj)
        {
            string pdfContect = "<html xmlns='http://www.w3.org/1999/xhtml'><head><meta name='viewport' content='width=device-width, initial-scale=1.0'>" +
                "<title>ArtistPortal</title></head>" +
                "<body style='margin: 0; font-family: 'Roboto', sans-serif; font-size: 14px; line-height: 1.42857143; color: #333; background-color: #fff; " +
                "-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>";

            string htmlTemplate = PrepareInvoiceTemplate(cusData, workOrderObj);
            pdfContect = pdfContect + htmlTemplate;

            pdfContect = pdfContect + "</body></html>";

            try
            {
                // The content is passed by ref, so the converter can change pdfContect; only the
                // returned path is used here.
                return new Grid_APIDataAccessLayer().ConvertHtmlContentToPdf(ref pdfContect, workOrderObj.WorkorderInfo.WorkOrderName);
            }
            catch (Exception ex) {
                ExceptionUtility.LogException(ex);
                return null;
            }

        }

        /// <summary>
        /// Sends the shoot-confirmed mail to the customer's address with the invoice attached.
        /// Parameters "1" to "7" carry the site URL, customer name, work order name, start date
        /// (with time when set), sender name, site URL again and contact URL. It returns true or
        /// throws a wrapped exception; it never returns false.
        /// </summary>
        public bool SendMailToAgentForWorkOrderSuccess(CustomerDetailForMail cusData,WorkOrderViewDTO workOrderObj, string pdfPath)
        {
            bool isMailSent = true;

            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                string subject = "Your shoot is confirmed";
                string StartDate;
                // Convert.ToDateTime parses StartDate with the current culture and throws on text
                // it cannot read. The time part is dropped, and the date is formatted as
                // day-month-year with dashes.
                DateTime currentDate = Convert.ToDateTime(workOrderObj.WorkorderInfo.StartDate);
                currentDate = currentDate.Date;
                StartDate = currentDate.ToString("dd-MM-yyyy");

                parameter.Add("1", WebUrl);
                parameter.Add("2", cusData.DisplayName);
                parameter.Add("3", workOrderObj.WorkorderInfo.WorkOrderName);
                // A StartTime of exactly "00:00:00" counts as no time, and only the date is shown.
                // Any other string, including empty, is appended after a comma.
                if (workOrderObj.WorkorderInfo.StartTime !="00:00:00")
                {
                    parameter.Add("4",  StartDate + ", "+ workOrderObj.WorkorderInfo.StartTime + " ");
                }
                else
                {
                    parameter.Add("4", StartDate);
                }
                
                parameter.Add("5", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]);
                parameter.Add("6", WebUrl);
                parameter.Add("7", System.Configuration.ConfigurationManager.AppSettings["contactUrl"].ToString());
                // The attachment entry is added even when pdfPath is empty or null, and
                // IsAttachment is set to true either way.
                List<FileAttachments> attchments = new List<FileAttachments>();
                FileAttachments fileAttach = new FileAttachments();
                fileAttach.FilePath = pdfPath;

                attchments.Add(fileAttach);
                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Agent_ShootInvoice";
                mailObject.ToList = cusData.EmailID;
                mailObject.Subject = subject;
                mailObject.AttachmentsObj = attchments;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workOrderObj.WorkorderInfo.WorkOrderId;
                mailObject.SearchType = "workorder";
                mailObject.BccList = "bcc@mailer.example";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);
            }
            catch (Exception ex) {
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }

            return isMailSent;
        }

        /// <summary>
        /// Sends the invoice-and-payment-request mail to the customer when the agent has not paid
        /// yet. Parameters "1" to "9" carry the site URL, customer name, artist names, work order
        /// name, price, site URL, work order id, sender name and site URL. It returns true or
        /// throws; isMailSent becomes false only just before the throw.
        /// </summary>
        public bool SendMailToAgentForPayement(CustomerDetailForMail cusObj, WorkOrderViewDTO workorderObj, string pdfPath)
        {
            bool isMailSent = true;
            try
            { 
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
            string subject = "Invoice for your shoot";

            parameter.Add("1", WebUrl);
                parameter.Add("2", cusObj.DisplayName);
                parameter.Add("3", workorderObj.ArtistNames);
                parameter.Add("4", workorderObj.WorkorderInfo.WorkOrderName);
                // The price goes in as the stored string without formatting, so the mail shows it
                // exactly as the data layer returned it.
                parameter.Add("5", workorderObj.WorkOrderObj.WorkOrderPrice);
                parameter.Add("6", WebUrl);
                parameter.Add("7", workorderObj.WorkorderInfo.WorkOrderId);
                parameter.Add("8", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]);
                parameter.Add("9", WebUrl);
                List<FileAttachments> attchments = new List<FileAttachments>();
                FileAttachments fileAttach = new FileAttachments();
                fileAttach.FilePath = pdfPath;

                attchments.Add(fileAttach);
                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Agent_PaymentLink";
                mailObject.ToList = cusObj.EmailID;
                mailObject.Subject = subject;
                mailObject.AttachmentsObj = attchments;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workorderObj.WorkorderInfo.WorkOrderId;
                mailObject.SearchType = "workorder";
                mailObject.BccList = "bcc@mailer.example";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);

            }
            catch (Exception ex) {
                isMailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }

            return isMailSent;
        }

        /// <summary>
        /// Sends the artist the scheduled-for-a-shoot mail with the invoice attached, finding the
        /// artist through the work order with type "ARTS". The date rule matches the agent
        /// confirmation, except that the time is joined with " at ". It returns true or throws a
        /// wrapped exception.
        /// </summary>
        public bool SendMailToArtistAdmin(WorkOrder_Payment payementObj, WorkOrderViewDTO workorderObj, string pdfPath)
        {
            bool isMailSent = true;
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
            try {
                // This is a fresh lookup of the artist, separate from the customer record that the
                // caller already fetched for the agent mail.
                cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(payementObj.WorkOrderId, null ,"ARTS");

            }
            catch (Exception ex) {
                isMailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                string subject = "You have been scheduled for a shoot";
                string StartDate;
                DateTime currentDate = Convert.ToDateTime(workorderObj.WorkorderInfo.StartDate);
                currentDate = currentDate.Date;
                StartDate = currentDate.ToString("dd-MM-yyyy");
                parameter.Add("1", WebUrl);
                parameter.Add("2", cusResponse.Data.DisplayName);
                parameter.Add("3", workorderObj.WorkorderInfo.WorkOrderName);
                if (workorderObj.WorkorderInfo.StartTime != "00:00:00")
                {
                    parameter.Add("4", StartDate + " at " + workorderObj.WorkorderInfo.StartTime + " ");
                }
                else
                {
                    parameter.Add("4", StartDate);
                }

             
                parameter.Add("5", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]);
                parameter.Add("6", WebUrl);
                parameter.Add("7", System.Configuration.ConfigurationManager.AppSettings["contactUrl"].ToString());
                List<FileAttachments> attchments = new List<FileAttachments>();
                FileAttachments fileAttach = new FileAttachments();
                fileAttach.FilePath = pdfPath;

                attchments.Add(fileAttach);
                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Artist_ShootInvoice";
                mailObject.ToList = cusResponse.Data.EmailID;
                mailObject.Subject = subject;
                mailObject.AttachmentsObj = attchments;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workorderObj.WorkorderInfo.WorkOrderId;
                mailObject.SearchType = "workorder";
                mailObject.BccList = "bcc@mailer.example";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);

            }
            catch(Exception ex) {
                isMailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }

            return isMailSent;
        }

        /// <summary>
        /// Builds the invoice body as an HTML fragment. It has a header with firm name, today's
        /// date, invoice number and schedule date, a bill-to box naming the agent, and an
        /// amount-due box. Below come the line items, the total, the amount paid and, when
        /// something remains, the amount due. Text from the work order is HTML-encoded before
        /// insertion. The colour #05689e, color:#fff and the {logourl} placeholder are markers that
        /// UpdateTheme replaces, so they must stay in the markup for theming to work.
        /// </summary>
        public string PrepareInvoiceTemplate(CustomerDetailForMail cusData, WorkOrderViewDTO workOrderObj)
        {
            string xdob = ConfigurationManager.AppSettings["webUrl"].ToString();
            string username = cusData.DisplayName;
            string amount = workOrderObj.WorkOrderObj.WorkOrderPrice;
            string todaydate;
            string time;


            // todaydate is the generation date for the DATE cell. currentDate is then reused for
            // the work order's start date, which fills the Schedule Date cell; both use
            // day-month-year.
            DateTime currentDate = Convert.ToDateTime(DateTime.Today);
            currentDate = currentDate.Date;
            todaydate = currentDate.ToString("dd-MM-yyyy");

            currentDate = Convert.ToDateTime(workOrderObj.WorkorderInfo.StartDate);
            currentDate = currentDate.Date;
            time = currentDate.ToString("dd-MM-yyyy");

            // user firm 
            string pdfContect = "<div class='profile_wrapper' style='padding-bottom:20px; width: 950px; height: auto; margin: 10px auto; min-height: 80vh; background: #fff; border: 3px solid #05689E; border-radius: 5px; " +
                " -webkit-box-shadow: 2px 2px 5px 0px rgba(0,0,0,0.6); 2px 5px 0px rgba(0,0,0,0.6); box-shadow: 2px 2px 5px 0px rgba(0,0,0,0.6); -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
              "<div style='margin-right:0; margin-left:0; padding-left:10px; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                "<h1 style='text-align: center; font-size: 36px; margin-top: 20px; margin-bottom: 10px; font-family: inherit; font-weight: 500; line-height: 1.1; color: inherit;'><img src='{logourl}' style='height:55px; width:auto;'/></h1><div style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box; width: 66.66666667%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align: right;'>" +
                    "<div style='text-align:left'><h4>From : "+WebUtility.HtmlEncode(workOrderObj.FirmName)+"</h4></div></div>" +
                  "<div style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box; width: 33.33333333%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px;'>" +
                    "<h2 class='text-right' style='text-align: right; font-size: 30px; margin-top: 20px; margin-bottom: 10px; font-family: inherit; font-weight: 500; line-height: 1.1; color: inherit; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>Invoice</h2>" +
                    "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                      "<tbody>" +
                        "<tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>DATE</td>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>INVOICE#</td>" +
                        "</tr>" +
                        "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + todaydate + "</td>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>"+ WebUtility.HtmlEncode(Convert.ToString(workOrderObj.WorkorderInfo.WorkOrderIdentity)) + "</td>" +
                        "</tr>" +
                        "<tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>TERMS</td>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Schedule Date</td>" +
                        "</tr>" +
                        "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Due on receipt</td>" +
                          "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + time + "</td>" +
                        "</tr>" +
                      "</tbody>" +
                    "</table>" +
                  "</div>" +
                  "<div style='clear:both'></div>" +
                "<hr style='border:none; margin-top:30px; margin-bottom:30px; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'/>" +
                    "<div style='width: 33.33333333%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align:left;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                      "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                        "<tbody>" +
                          "<tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>BILL TO</td>" +
                          
                          "</tr>" +
                          "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>"+ WebUtility.HtmlEncode(workOrderObj.WorkorderInfo.AgentName) + "</td>" +
                          "</tr>" +
                        "</tbody>" +
                      "</table>" +
                    "</div>" +
                    "<div style='width: 33.33333333%; float: right; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align:center; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                      "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                        "<tbody><tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>AMOUNT DUE</td>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>ENCLOSED</td>" +
                          "</tr>" +
                          "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + WebUtility.HtmlEncode(workOrderObj.WorkOrderObj.WorkOrderPrice) + "</td>" +
                            "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                          "</tr>" +
                        "</tbody>" +
                      "</table>" +
                    "</div>" +
                    "<div style='clear:both'></div>" +
                    "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                    "<thead><tr style='background:#05689e; color:#fff; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                        "<th style='text-align:left; border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Activity</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Quantity</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Rate $</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Amount $</th>" +
                      "</tr>" +
                      "</thead>" +
                      "<tbody>";
            // Products 

            string ProductList = "";
            // PriceToBeChargedByArtist is a running add-on total kept as a string and re-parsed as
            // a double on each step, starting from "0". The default-package row below needs it.
            string  PriceToBeChargedByArtist="0";
            if (workOrderObj.ProductList != null && workOrderObj.ProductList.Count>0)
            {
                for (int i = 0; i < workOrderObj.ProductList.Count; i++)
                {
                    string Product = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                                    "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Add-on :"+ WebUtility.HtmlEncode(workOrderObj.ProductList[i].ProductName) + "</td>" +
                                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + WebUtility.HtmlEncode(Convert.ToString(workOrderObj.ProductList[i].ProductPrice)) + "</td>" +
                                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + WebUtility.HtmlEncode(Convert.ToString(workOrderObj.ProductList[i].ProductPrice)) + "</td>" +
                                  "</tr>";
                    // Add-ons priced 20 and 30 bring the total to "50". A ProductPrice that does
                    // not convert to double throws here.
                    PriceToBeChargedByArtist = (Convert.ToDouble(PriceToBeChargedByArtist) + Convert.ToDouble(workOrderObj.ProductList[i].ProductPrice)).ToString();
                    ProductList = ProductList + Product;
                }
            }
                 
                     
                       

            // For a default package the row shows the work order price minus the add-on total, so
            // price 150 with add-ons totalling 50 lists the package at $100 and the lines add up
            // to the total. A non-default package shows its own stored Price. Without a PackageObj
            // no package row is written.
            if(workOrderObj.PackageObj != null)
            {
                if (workOrderObj.PackageObj.IsDefault)
                {
                    // Default Package 
                    double defaultpackageprice = Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice) - Convert.ToDouble(PriceToBeChargedByArtist);

                    string defaultpackage = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                                   "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Package :" + WebUtility.HtmlEncode(workOrderObj.PackageObj.PackageName) + "</td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + defaultpackageprice + "</td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + defaultpackageprice + "</td>" +
                                 "</tr>";
                    pdfContect = pdfContect + defaultpackage;
                  

                }
                else
                {
                    string package = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                                  "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Package :" + WebUtility.HtmlEncode(workOrderObj.PackageObj.PackageName) + "</td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + WebUtility.HtmlEncode(Convert.ToString(workOrderObj.PackageObj.Price)) + "</td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + WebUtility.HtmlEncode(Convert.ToString(workOrderObj.PackageObj.Price)) + "</td>" +
                                "</tr>";

                    pdfContect = pdfContect + package;

                }
              
            }
            // Add-on rows are appended after the package row even though they were built first, so
            // the package heads the item list.
            if (workOrderObj.ProductList != null && workOrderObj.ProductList.Count > 0)
            {
                pdfContect = pdfContect + ProductList;
            }
            //  Price and Payementstatus

            double calculate = Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice);

            // TOTAL is the work order price parsed as a double, so "150.00" renders as $150.
            string chargeTo = "<tr style='background:#05689e; color:#fff;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                                  "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>TOTAL</td>" +
                                  "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$" + calculate+ "</span></td>" +
                                "</tr>";

            pdfContect = pdfContect + chargeTo;

             // WorkOrderAmountPaid is stored in cents, and an empty string means nothing has been
             // paid, leaving the whole price due.
             string  PaymentPaid = workOrderObj.WorkOrderObj.WorkOrderAmountPaid;
             string AmountDue = "";
            if (PaymentPaid != "")
            {
                PaymentPaid = (Convert.ToDouble(PaymentPaid) / 100).ToString();
                AmountDue = (Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice) - Convert.ToDouble(PaymentPaid)).ToString();
            }
            else
            {
                AmountDue = workOrderObj.WorkOrderObj.WorkOrderPrice;
                PaymentPaid = "0";

            }

            // An agent-paid work order overrides both values: paid shows the full price and due
            // becomes empty, which suppresses the AMOUNT DUE row.
            if (workOrderObj.WorkorderInfo.IsAgentPayed)
            {
                PaymentPaid = workOrderObj.WorkOrderObj.WorkOrderPrice;
                AmountDue = "";
            }
            string paidAmt = "<tr style='background:#fff; color:#000;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                                   "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>AMOUNT PAID</td>" +
                                   "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$" + WebUtility.HtmlEncode(PaymentPaid) + "</span></td>" +
                                 "</tr>";

            pdfContect = pdfContect + paidAmt;

            // The due row appears only when something remains. A fully paid order computes "0" and
            // skips the row, while a remainder such as 0.5 is shown.
            if (AmountDue!="" && AmountDue != "0")
            {
                string amountDue = "<tr style='background:#fff; color:#000;-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;font-weight: bold;'>" +
                                       "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>AMOUNT DUE</td>" +
                                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span id='finalCharge'>$" + WebUtility.HtmlEncode(AmountDue) + "</span></td>" +
                                     "</tr>";
                pdfContect = pdfContect + amountDue;
            }


            pdfContect = pdfContect + "</tbody></table></div></div>";

            // Theming runs last on the finished fragment, with the work order id as the
            // white-label lookup key.
            pdfContect = UpdateTheme(pdfContect, workOrderObj.WorkorderInfo.WorkOrderId, "workorderid");
            return pdfContect;
        }

        /// <summary>
        /// Returns totalprice minus WorkOrderPrice, rounded to two places. With the grossed-up
        /// figure from GetTotalPrice, 103.30 - 100 gives 3.30.
        /// </summary>
        private double GetTransactionCharge(double WorkOrderPrice, double totalprice)
        {
            double servicecharge = totalprice - WorkOrderPrice;
            servicecharge = Math.Round(servicecharge, 2);

            return servicecharge;
        }

        /// <summary>
        /// Grosses up a dollar price so that a fee of stripeFixedCharge (cents) plus
        /// stripePercentCharge (a fraction) can be taken with the original amount left over: value
        /// = (cents + fixed) / (1 - percent). With price 100, fixed 30 and percent 0.029, (10000 +
        /// 30) / 0.971 = 10329.56 cents, which is returned as 103.30 dollars.
        /// </summary>
        private double GetTotalPrice(double WorkOrderPrice)
        {
            WorkOrderPrice = WorkOrderPrice * 100;
            double xcharge = Convert.ToDouble(ConfigurationManager.AppSettings["stripeFixedCharge"].ToString());
            double xperc = Convert.ToDouble(ConfigurationManager.AppSettings["stripePercentCharge"].ToString());

            double value = ((WorkOrderPrice + xcharge) / (1 - xperc));
            double actualValue = Math.Round((Convert.ToDouble(value) / 100), 2);
            return actualValue;
        }

        /// <summary>
        /// Works out a fee from the same settings. The price goes to cents, the percent setting is
        /// multiplied by the cents and divided by 100, the fixed charge is added, and the sum is
        /// divided by 100 and rounded. With price 100, fixed 30 and percent 0.029: 0.029 * 10000 /
        /// 100 = 2.9, then (2.9 + 30) / 100 = 0.329, returned as 0.33.
        /// </summary>
        private double GetWorkOrderTransactionCharge(double WorkOrderPrice)
        {
            WorkOrderPrice = WorkOrderPrice * 100;
            double xcharge = Convert.ToDouble(ConfigurationManager.AppSettings["stripeFixedCharge"].ToString());
            double xPercharge = Convert.ToDouble(ConfigurationManager.AppSettings["stripePercentCharge"].ToString()) * WorkOrderPrice / 100;
            double value = (Convert.ToDouble(xPercharge + xcharge) / 100);
            return Math.Round(value,2);
        }
        /// <summary>
        /// Applies a firm's white-label look to an HTML template. The record found by searchid and
        /// searchtype supplies replacements for the colour #05689e, for each color:#fff and for the
        /// {logourl} placeholder. A default logo under webUrl is used when the record or its logo
        /// is missing. Replace is ordinal and case-sensitive, so only these exact spellings change.
        /// Failures are logged, and the template comes back with whatever replacements were already
        /// made.
        /// </summary>
        public string UpdateTheme(string emailtemplate, string searchid, string searchtype)
        {
            string weburl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
            CustomResponse<WhiteLabelDTO> response = new CustomResponse<WhiteLabelDTO>();
            Grid_APIDataAccessLayer gridObj = new Grid_APIDataAccessLayer();
            try
            {
                // A null searchid skips the lookup, and the freshly created response then decides
                // the branch below.
                if (searchid != null)
                    response = gridObj.FetchWhiteLabelRecord(searchid, searchtype);

                if (response.RData != null)

                {
                    string templatecolor = response.RData.Template_Color;
                    string fontcolor = response.RData.Font_Color;
                    emailtemplate = emailtemplate.Replace("#05689e", templatecolor);
                    emailtemplate = emailtemplate.Replace("color:#fff", "color:" + fontcolor);
                    if (response.RData.FirmLogo != null && response.RData.FirmLogo != "")
                    {
                        emailtemplate = emailtemplate.Replace("{logourl}", response.RData.FirmLogo);
                    }
                    else
                    {
                        emailtemplate = emailtemplate.Replace("{logourl}", weburl + "/images/artistportal_mailer_poweredby_logo.png");
                    }

                }
                else
                {
                    emailtemplate = emailtemplate.Replace("{logourl}", weburl + "/images/artistportal_mailer_poweredby_logo.png");

                }
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);

            }
            return emailtemplate;
        }
        /// <summary>
        /// Sends the payment-processed mail to the user identified by Userid for this work order;
        /// the caller has already reduced amount to whole dollars. On success it returns a
        /// SentMailStatus whose fields this method leaves untouched. On failure it sets a status
        /// and message, but then throws, so callers see only the exception.
        /// </summary>
        public SentMailStatus SendMailToArtisForPaymentSuccess(WorkOrder_Payment workOrderObj, int amount)
        {
            SentMailStatus mailStatus = new SentMailStatus();
            bool isEmailSend = true;
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
            try
            {
                // Unlike the other lookups this passes the user id with a null type, so the
                // recipient is the paying user rather than the work order's customer or artist.
                cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(workOrderObj.WorkOrderId, workOrderObj.Userid, null);
            }
            catch (Exception ex) {
                isEmailSend = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                string subject = "Your tour payment has been processed";
                //texts for email
                parameter.Add("1", WebUrl);
                parameter.Add("2", cusResponse.Data.DisplayName);
                parameter.Add("3", amount.ToString());
                parameter.Add("4", workOrderObj.WorkOrderTitle);
                parameter.Add("5", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]);
                parameter.Add("6", WebUrl);
                parameter.Add("7", System.Configuration.ConfigurationManager.AppSettings["contactUrl"].ToString());

                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Artist_ArtistShootPaymentSuccess";
                mailObject.ToList = cusResponse.Data.EmailID;
                mailObject.Subject = subject;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workOrderObj.WorkOrderId;
                mailObject.SearchType = "workorder";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);

            }
            catch (Exception ex) {
                isEmailSend = false;
                // Convert.ToInt16(false) is 0, so the status records failure just before the
                // exception is thrown.
                mailStatus.IsMailSent = Convert.ToInt16(isEmailSend);
                mailStatus.Message = "Error in sending mail";
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            return mailStatus;
        }

        #endregion emailsend 
        #region ShootAgentPayement


        /// <summary>
        /// Gathers what a work order payment page needs: customer details, the invoice HTML, price,
        /// title and whether the agent already paid. Failures inside the inner fetches are
        /// swallowed, and the response still ends with "Fetched Succesfully"; fields whose fetch
        /// failed or did not report success are left unset in resObj. A failure outside them
        /// returns the response with neither Data nor Message set.
        /// </summary>
        public WorkOrderResponse<AgentPayementInvoiceDTO> GetWorkOrderInvoiceHtml(string workOrderId, string ClientId) {
            WorkOrderResponse<AgentPayementInvoiceDTO> response = new WorkOrderResponse<AgentPayementInvoiceDTO>();
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            AgentPayementInvoiceDTO resObj = new AgentPayementInvoiceDTO();
            try
            {
                Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
                Grid_APIDataAccessLayer gridDataAccess = new Grid_APIDataAccessLayer();
                try
                {
                    cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(workOrderId,null, "CUST");
                    if(cusResponse.Message== "Fetched Succesfully")
                    {
                        resObj.customerDTO = cusResponse.Data;
                    }
                }
                catch (Exception ex) {
                  
                }
                WorkOrderResponse<List<WorkOrderViewDTO>> workorderResponse = new WorkOrderResponse<List<WorkOrderViewDTO>>();
                try
                {
                    workorderResponse = gridDataAccess.FetchWorkOrderDetails(workOrderId, ClientId, "VIEW");
                    // The invoice is built only when both lookups return their exact success
                    // messages and a row exists. A customer fetch that threw leaves cusResponse's
                    // Message unmatched, which also blocks this branch.
                    if (workorderResponse.Message == "WorkOrder details fetched succesfully" && cusResponse.Message == "Fetched Succesfully")
                    {
                        if (workorderResponse.Data.Count > 0)
                        {
                            resObj.InvoiceHtml = PrepareInvoiceTemplate(cusResponse.Data, workorderResponse.Data[0]);
                            resObj.WorkorderPrice = workorderResponse.Data[0].WorkOrderObj.WorkOrderPrice;
                            resObj.WorkorderTitle = workorderResponse.Data[0].WorkorderInfo.WorkOrderName;
                            resObj.IsAgentPayed = workorderResponse.Data[0].WorkorderInfo.IsAgentPayed;
                        }
                    }
                }
                catch (Exception ex) { }
                response.Data = resObj;
                response.Message = "Fetched Succesfully";
            }
            catch (Exception ex) { }
            return response;
            }

        /// <summary>
        /// Takes an agent's card payment for the unpaid part of a work order directly on the
        /// artist's connected Stripe account. It then records the payment, marks the work order
        /// paid by the agent and mails a receipt. Exceptions inside the method body are logged and
        /// their message returned in response.Message; success returns "Charged Succesfully".
        /// </summary>
        public WorkOrderResponse<string> MakeShootPayment(string workOrderId,string ClientId,string TokenId, string StripeTokenId, string agentUserId)
        {
            WorkOrderResponse<string> response = new WorkOrderResponse<string>();
            try
            {

                WorkOrderResponse<Payement_WorkOrderDetails> payementDetails = new WorkOrderResponse<Payement_WorkOrderDetails>();
                Payement_WorkOrderDetails paymentDetail = new Payement_WorkOrderDetails();
                try
                {
                    // If this lookup throws, the message is noted but the method carries on with
                    // the objects created above, so the following steps see whatever they hold.
                    payementDetails = new Grid_PaymentDataAccessLayer().GetWorkOrderDetailsForPayement(workOrderId);
                    paymentDetail = payementDetails.Data;
                }
                catch (Exception ex)
                {
                    response.Message = ex.Message;
                    ExceptionUtility.LogException(ex);
                }
                // get artiste User Id
                WorkOrderResponse<ConnectedAccount> connectedAccount = new WorkOrderResponse<ConnectedAccount>();
                try
                {
                    // The artist's account is found from the work order's ArtistUserID together
                    // with the client id, and the token-id argument is left empty.
                    connectedAccount = new Grid_PaymentDataAccessLayer().GetConnectedAccount(ClientId, "", payementDetails.Data.ArtistUserID);
                }
                catch (Exception e)
                {
                    response.Message = e.Message;
                    ExceptionUtility.LogException(e);
                }
                // Charging requires a stored Stripe account for the artist; without one no charge
                // is attempted.
                if (connectedAccount.Data != null && connectedAccount.Data.StripeAccount != null)
                {
                    double totalPrice = Convert.ToDouble(paymentDetail.WorkorderPrice);
                    string paidAmt = "";
                    // AmountPaid is in cents, and an empty string means nothing has been paid.
                    // Price "200" with AmountPaid "5000" leaves 200 - 50 = 150 to charge.
                    if (paymentDetail.AmountPaid != "")
                    {
                        paidAmt = (Convert.ToDouble(paymentDetail.AmountPaid) / 100).ToString();
                        totalPrice = Convert.ToDouble(totalPrice) - Convert.ToDouble(paidAmt);
                    }
                   

                    // The remaining dollars go back to cents for Stripe, so 150 becomes 15000.
                    // Convert.ToInt32 rounds to the nearest whole cent rather than truncating.
                    var options = new StripeChargeCreateOptions()
                    {
                        // set amount 
                        Amount = (Convert.ToInt32(totalPrice * 100)),
                        Currency = "usd",
                        Description = paymentDetail.WorkorderTitle,
                        SourceTokenOrExistingSourceId = StripeTokenId
                    };

                    // connect the artist ID
                    var chargeService = new StripeChargeService();
                    // StripeConnectAccountId makes the request act on the artist's connected
                    // account, so the charge is created on that account with the agent's token as
                    // its source.
                    var requestOption = new StripeRequestOptions();
                    requestOption.StripeConnectAccountId = connectedAccount.Data.StripeAccount.StripeUserId;
                    // This call sits outside the inner try. A Stripe failure therefore skips
                    // recording and mail and reaches the outer catch, which returns Stripe's
                    // message.
                    StripeCharge charge = chargeService.Create(options, requestOption);

                    try
                    {
                        // Save paymeny data in payment table 
                        // update the status in order table to paid as Agent 
                        Grid_PaymentDataAccessLayer dataAccess = new Grid_PaymentDataAccessLayer();
                        // Recording and the status update run only after a successful charge. If
                        // either throws, the charge stands but the response carries the exception
                        // message instead of success.
                        dataAccess.NewShootAgentPayement(workOrderId, payementDetails.Data.WorkorderTitle, agentUserId, charge);
                        dataAccess.UpdateWorkOrderPayementStatus(workOrderId, "Agent");

                        // WorkorderPrice is overwritten with the amount just charged, so the
                        // receipt mail shows that amount rather than the full price.
                        paymentDetail.WorkorderPrice = totalPrice.ToString();
                        // send mail 
                        SendMailToAgentPayementSuccess(paymentDetail, workOrderId);
                        response.Message = "Charged Succesfully";
                    }
                    catch (Exception e)
                    {
                        response.Message = e.Message;
                        ExceptionUtility.LogException(e);
                    }

                }
                else
                {
                    response.Message = "No Artist Account Found!";
                }
            }
            catch (Exception e)
            {
                response.Message = e.Message;
                ExceptionUtility.LogException(e);
            }
            return response;
        }
    
        /// <summary>
        /// Sends the thank-you mail to the work order's customer, with the charged amount and the
        /// title as parameters "3" and "4". It returns true after the send call, or logs and throws
        /// a wrapped exception.
        /// </summary>
        public bool SendMailToAgentPayementSuccess(Payement_WorkOrderDetails paymentdetails, string workorderId)
        {
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            bool isEmailSent;
            Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
            try
            {
                cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(workorderId, null,"CUST");
            }
            catch (Exception ex)
            {
                isEmailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                string subject = "Thank you for your payment!";
                parameter.Add("1", WebUrl);
                parameter.Add("2", cusResponse.Data.DisplayName);
                parameter.Add("3", paymentdetails.WorkorderPrice);
                parameter.Add("4", paymentdetails.WorkorderTitle);
                parameter.Add("5", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]);
                parameter.Add("6", WebUrl);

                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Agent_AgentShootPaymentSuccess";
                mailObject.ToList = cusResponse.Data.EmailID;
                mailObject.Subject = subject;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workorderId;
                mailObject.SearchType = "workorder";
                mailObject.BccList = "bcc@mailer.example";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);
                isEmailSent = true;
            }
            catch (Exception ex)
            {
                isEmailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }

            return isEmailSent;
        }
        #endregion

        /// <summary>
        /// Sends the artist a notice that the customer has paid, naming the artist, the paying
        /// agent from agentObj, the amount and the title. It returns true after sending or throws a
        /// wrapped exception.
        /// </summary>
        public bool SendMailToArtistForAgentPayementSuccess(CustomerDetailForMail agentObj, Payement_WorkOrderDetails paymentdetails, string workorderId)
        {
            WorkOrderResponse<CustomerDetailForMail> cusResponse = new WorkOrderResponse<CustomerDetailForMail>();
            bool isEmailSent;
            Grid_PaymentDataAccessLayer paymentDataAccessLayer = new Grid_PaymentDataAccessLayer();
            try
            {
                cusResponse = paymentDataAccessLayer.FetchCustomerByWorkOrderId(workorderId, null,"ARTS");
            }
            catch (Exception ex)
            {
                isEmailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            try
            {
                string WebUrl = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
                string subject = "Customer payment has been processed";
                // The collection initializer calls Add for each pair, so keys "1" to "8" must stay
                // distinct or construction throws inside the try and is wrapped.
                Dictionary<string, string> parameter = new Dictionary<string, string>
                {
                    { "1", WebUrl },
                    { "2", cusResponse.Data.DisplayName },
                    { "3", agentObj.DisplayName },
                    { "4", paymentdetails.WorkorderPrice },
                    { "5", paymentdetails.WorkorderTitle },
                    { "6", System.Configuration.ConfigurationManager.AppSettings["EmailSentBy"]},
                    { "7", WebUrl },
                    { "8", ConfigurationManager.AppSettings["contactUrl"].ToString() }
                };

                BOS_EmailDTO mailObject = new BOS_EmailDTO();
                mailObject.Type = "BOS_ArtistPro_Artist_AgentShootPaymentSuccess";
                mailObject.ToList = cusResponse.Data.EmailID;
                mailObject.Subject = subject;
                mailObject.IsAttachment = true;
                mailObject.Parameters = parameter;
                mailObject.SearchId = workorderId;
                mailObject.SearchType = "workorder";
                BOS_EmailService_ArtistPro emailService = new BOS_EmailService_ArtistPro();
                emailService.BOS_SendMail(mailObject);
                isEmailSent = true;
            }
            catch (Exception ex)
            {
                isEmailSent = false;
                ExceptionUtility.LogException(ex);
                throw new CustomApplicationException("GenericException", ex)
                {
                    IsApplicationError = false,
                    IsHandled = false
                };
            }
            return isEmailSent;
        }

    }
}
