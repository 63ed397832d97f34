/*
 * Forwards work-order, calendar, catalog, area, artist, customer, brokerage, subscription and
 * billing requests to data-access classes and returns their responses. Each method creates its own
 * data-access object, and methods share no state except the constant unAuthorized code. Most
 * methods catch exceptions, log them, and return the response they already hold, so failures
 * usually surface as a default or flagged response rather than as an exception. The AddWorkOrder
 * methods save the order first and then write calendar events for each scheduled artist and for
 * the agent. The customer and artist methods create or update the user account before the profile
 * record, and customer creation marks that account deleted when a later step fails. Several
 * mutating methods check the DTO's token before calling the data-access layer.
 */
using System;
using System.Text.RegularExpressions;
using BOS_UserManagementDAL = Brarolio.Service_DataAccessLayer.UserManagementDataAccessLayer;
using BOS_UserManagementDTO;
using BOS_UserSearchDTO = Grid_API.DTO.UserSearchDTO;
using Grid_API;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Brarolio.Helper;
using Brarolio.Service_DTO;
using BOS_CalendarDataAccessLayer;
using System.Collections.Generic;

namespace Grid_API.BusinessLayer
{
    public partial class Grid_APIBusinessLayer
    {
        /// <summary>
        /// For inserting workorder details after closing
        /// </summary>
        /// <param name="workOrderObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> AddWorkOrder(AddWorkOrderDTO workOrderObj, bool isEdit = false)
        {
            // The result starts as a new empty response and is replaced only by the add or edit
            // call below. The calendar work afterwards never changes what the caller receives. If
            // something throws before the save finishes, this empty response is what comes back.
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            try
            {
                // One data-access instance handles both the work-order save and every product-name
                // lookup used to build event descriptions.
                Grid_APIDataAccessLayer gridApiDal = new Grid_APIDataAccessLayer();
                if (workOrderObj != null)
                {
                    // isEdit chooses the path. True sends basicWorkOrderInfo.WorkOrderId and the
                    // whole DTO to EditWorkOrder; false calls AddWorkOrder. Both paths then run
                    // the same calendar code, so an edit inserts a new set of events through
                    // InsertCalendarDetails, and nothing here updates or deletes events written
                    // earlier.
                    result = isEdit ? gridApiDal.EditWorkOrder(workOrderObj.basicWorkOrderInfo.WorkOrderId, workOrderObj) : gridApiDal.AddWorkOrder(workOrderObj);
                }
                // The calendar events come from the nested workOrderDTO's artist schedule list.
                // Each entry becomes one event owned by that artist.
                List<ArtistScheduleDTO> ArtistScheduleObj = workOrderObj.workOrderDTO.ArtistScheduleObj;
                // With an empty schedule list, no calendar event is written at all, not even the
                // agent's event, because the agent event sits inside this same block.
                if (ArtistScheduleObj.Count > 0)
                {
                    // Created once and reused for every insert in this call, both the artist
                    // events and the agent event.
                    CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();
                    for (int i = 0; i < ArtistScheduleObj.Count; i++)
                    {
                        // Start and end are recomputed on every pass, but they read only
                        // basicWorkOrderInfo. Every artist event from this method therefore gets
                        // the same time range, and the agent event below gets the same range too.
                        string start = "";
                        string end = "";
                        // Fallback rule: when CalendarStartDateTime is null or empty, the range is
                        // built from the separate date and time fields joined by a single space.
                        // For example, StartDate "D" and StartTime "T" give "D T". Only the start
                        // field is tested, so a filled CalendarStartDateTime takes the else branch
                        // even if CalendarEndDateTime is empty.
                        if (string.IsNullOrEmpty(workOrderObj.basicWorkOrderInfo.CalendarStartDateTime))
                        {

                            start = workOrderObj.basicWorkOrderInfo.StartDate + " " + workOrderObj.basicWorkOrderInfo.StartTime;
                            end = workOrderObj.basicWorkOrderInfo.EndDate + " " + workOrderObj.basicWorkOrderInfo.EndTime;
                        }
                        else
                        {
                            start = workOrderObj.basicWorkOrderInfo.CalendarStartDateTime;
                            end = workOrderObj.basicWorkOrderInfo.CalendarEndDateTime;
                        }
                        // Holds this artist's specialities as product-type names separated by
                        // commas. It is rebuilt from empty for each artist, so names never carry
                        // over from the previous one.
                        string description = string.Empty;
                        List<ArtistWorkOrderSpeciality> lengthOfWorkOrderSpeciality = ArtistScheduleObj[i].ArtistWorkOrderSpecialityList;
                        // Worked example: three specialities whose product types resolve to "A",
                        // "B" and "C" give "A,B,C". A comma follows every entry except the last,
                        // so one entry gives just "A" and an empty list leaves the description
                        // empty. Each entry costs one FetchProductNameTypes call to the
                        // data-access layer.
                        for (int SPL = 0; SPL < lengthOfWorkOrderSpeciality.Count; SPL++)
                        {
                            if (SPL == lengthOfWorkOrderSpeciality.Count - 1)
                            {
                                description = description + gridApiDal.FetchProductNameTypes(lengthOfWorkOrderSpeciality[SPL].ProductTypeId);
                            }
                            else
                            {
                                description = description + gridApiDal.FetchProductNameTypes(lengthOfWorkOrderSpeciality[SPL].ProductTypeId) + ",";
                            }
                        }
                        // The artist event takes its client id, token and all-day flag from
                        // workOrderDTO and its subject from the property title. The user id is the
                        // scheduled artist's, so the event lands on that artist's calendar.
                        CalendarDTO eventObject = new CalendarDTO();
                        eventObject.Start = start;
                        eventObject.End = end;
                        eventObject.ClientId = workOrderObj.workOrderDTO.ClientId;
                        // The same CalendarTypeID string is written on every event this file
                        // builds, in both AddWorkOrder methods and for both artist and agent
                        // events.
                        eventObject.CalendarTypeID = "BB1C963E-812A-4725-92F0-FC422B6A81CE";
                        eventObject.UserUniqueID = ArtistScheduleObj[i].ArtistUserId;
                        eventObject.TokenID = workOrderObj.workOrderDTO.TokenID;
                        eventObject.Subject = workOrderObj.workOrderDTO.PropertyObj.PropertyTitle;
                        eventObject.EventType = "Event";
                        eventObject.Description = description;
                        eventObject.AllDay = workOrderObj.workOrderDTO.IsAllDay;
                        // The colour and icon here are fixed values, repeated for the agent event
                        // further down.
                        eventObject.EventColor = "#abd9b0";
                        eventObject.EventIcon = "logoimage.png";
                        CustomResponse<string> responsedata = new CustomResponse<string>();

                        // The insert's response is not read, so a failure reported only in that
                        // response goes unnoticed. If the insert throws, the loop stops, later
                        // artist events and the agent event are skipped, and inserts already made
                        // stay in place. The catch below then runs while result still holds the
                        // saved work-order response.
                        calenderObj.InsertCalendarDetails(eventObject);

                    }
                    // The same start/end fallback as in the artist loop, worked out once more for
                    // the single agent event.
                    string start1 = "";
                    string end1 = "";
                    if (string.IsNullOrEmpty(workOrderObj.basicWorkOrderInfo.CalendarStartDateTime))
                    {
                        start1 = workOrderObj.basicWorkOrderInfo.StartDate + " " + workOrderObj.basicWorkOrderInfo.StartTime;
                        end1 = workOrderObj.basicWorkOrderInfo.EndDate + " " + workOrderObj.basicWorkOrderInfo.EndTime;
                    }
                    else
                    {
                        start1 = workOrderObj.basicWorkOrderInfo.CalendarStartDateTime;
                        end1 = workOrderObj.basicWorkOrderInfo.CalendarEndDateTime;
                    }
                    // The agent event matches the artist events except in two ways: UserUniqueID
                    // is the work order's AgentId, and no Description is set, so it carries no
                    // speciality list.
                    CalendarDTO eventObj1 = new CalendarDTO();
                    eventObj1.Start = start1;
                    eventObj1.End = end1;
                    eventObj1.ClientId = workOrderObj.workOrderDTO.ClientId;
                    eventObj1.CalendarTypeID = "BB1C963E-812A-4725-92F0-FC422B6A81CE";
                    eventObj1.UserUniqueID = workOrderObj.basicWorkOrderInfo.AgentId;
                    eventObj1.TokenID = workOrderObj.workOrderDTO.TokenID;
                    eventObj1.Subject = workOrderObj.workOrderDTO.PropertyObj.PropertyTitle;
                    eventObj1.EventType = "Event";
                    eventObj1.AllDay = workOrderObj.workOrderDTO.IsAllDay;
                    eventObj1.EventColor = "#abd9b0";
                    eventObj1.EventIcon = "logoimage.png";
                    CustomResponse<string> responsedata1 = new CustomResponse<string>();
                    // Written after all artist events, so it exists only if every artist insert
                    // returned without throwing.
                    calenderObj.InsertCalendarDetails(eventObj1);
                }
            }
            catch (CustomApplicationException custom)
            {
                // Both catch blocks hand the exception to ExceptionUtility and assign nothing to
                // result. A normal return therefore carries whatever result held when the failure
                // happened: empty before the save, the saved response after it.
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// For inserting workorder details after closing
        /// </summary>
        /// <param name="workOrderObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> AddWorkOrder_BL(AddWorkOrderDTO workOrderObj)
        {
            // Follows the same flow as AddWorkOrder with three differences. It always takes the
            // add path through AddWorkOrder_BL, each artist event uses that artist's own time
            // range, and artist events use a different icon file.
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            try
            {
                Grid_APIDataAccessLayer gridApiDal = new Grid_APIDataAccessLayer();
                if (workOrderObj != null)
                {
                    // A null workOrderObj skips the save but not the lines below. Those lines
                    // dereference it, so the resulting exception goes to the catch blocks and the
                    // empty response is returned.
                    result = gridApiDal.AddWorkOrder_BL(workOrderObj);
                }
                List<ArtistScheduleDTO> ArtistScheduleObj = workOrderObj.workOrderDTO.ArtistScheduleObj;
                // As in AddWorkOrder, an empty schedule list means no calendar events, and that
                // includes the agent's.
                if (ArtistScheduleObj.Count > 0)
                {
                    CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();
                    for (int i = 0; i < ArtistScheduleObj.Count; i++)
                    {
                        string start = "";
                        string end = "";
                        // There is no fallback here. The artist's ArtistCalendarStartDateTime and
                        // ArtistCalendarEndDateTime go into the event exactly as given, even when
                        // null or empty, so two artists on the same order can get different
                        // ranges.
                        start = ArtistScheduleObj[i].ArtistCalendarStartDateTime;
                        end = ArtistScheduleObj[i].ArtistCalendarEndDateTime;

                        List<ArtistWorkOrderSpeciality> lengthOfWorkOrderSpeciality = ArtistScheduleObj[i].ArtistWorkOrderSpecialityList;
                        string description = string.Empty;
                        // Same comma joining as in AddWorkOrder: names "A" and "B" give "A,B"; no
                        // specialities give an empty description.
                        for (int SPL = 0; SPL < lengthOfWorkOrderSpeciality.Count; SPL++)
                        {
                            if (SPL == lengthOfWorkOrderSpeciality.Count - 1)
                            {
                                description = description + gridApiDal.FetchProductNameTypes(lengthOfWorkOrderSpeciality[SPL].ProductTypeId);
                            }
                            else
                            {
                                description = description + gridApiDal.FetchProductNameTypes(lengthOfWorkOrderSpeciality[SPL].ProductTypeId) + ",";
                            }
                        }
                        CalendarDTO eventObject = new CalendarDTO();
                        eventObject.Start = start;
                        eventObject.End = end;
                        eventObject.ClientId = workOrderObj.workOrderDTO.ClientId;
                        eventObject.CalendarTypeID = "BB1C963E-812A-4725-92F0-FC422B6A81CE";
                        eventObject.UserUniqueID = ArtistScheduleObj[i].ArtistUserId;
                        eventObject.TokenID = workOrderObj.workOrderDTO.TokenID;
                        eventObject.Subject = workOrderObj.workOrderDTO.PropertyObj.PropertyTitle;
                        eventObject.EventType = "Event";
                        eventObject.Description = description;
                        eventObject.AllDay = workOrderObj.workOrderDTO.IsAllDay;
                        eventObject.EventColor = "#abd9b0";
                        // Artist events from this method use this icon file, while the agent event
                        // below and all events from AddWorkOrder use the other one.
                        eventObject.EventIcon = "logoimage_brarolio.png";
                        CustomResponse<string> responsedata = new CustomResponse<string>();

                        // The response is not checked. A thrown exception stops the loop, skips
                        // the agent event, and leaves earlier events in place.
                        calenderObj.InsertCalendarDetails(eventObject);

                    }
                    string start1 = "";
                    string end1 = "";
                    // The agent event still uses the work-order-level fallback, not any artist's
                    // range. Its time range can therefore differ from the artist events written
                    // just above.
                    if (string.IsNullOrEmpty(workOrderObj.basicWorkOrderInfo.CalendarStartDateTime))
                    {
                        start1 = workOrderObj.basicWorkOrderInfo.StartDate + " " + workOrderObj.basicWorkOrderInfo.StartTime;
                        end1 = workOrderObj.basicWorkOrderInfo.EndDate + " " + workOrderObj.basicWorkOrderInfo.EndTime;
                    }
                    else
                    {
                        start1 = workOrderObj.basicWorkOrderInfo.CalendarStartDateTime;
                        end1 = workOrderObj.basicWorkOrderInfo.CalendarEndDateTime;
                    }
                    CalendarDTO eventObj1 = new CalendarDTO();
                    eventObj1.Start = start1;
                    eventObj1.End = end1;
                    eventObj1.ClientId = workOrderObj.workOrderDTO.ClientId;
                    eventObj1.CalendarTypeID = "BB1C963E-812A-4725-92F0-FC422B6A81CE";
                    // The agent event is owned by the work order's AgentId; otherwise it has the
                    // same fixed fields as AddWorkOrder's agent event.
                    eventObj1.UserUniqueID = workOrderObj.basicWorkOrderInfo.AgentId;
                    eventObj1.TokenID = workOrderObj.workOrderDTO.TokenID;
                    eventObj1.Subject = workOrderObj.workOrderDTO.PropertyObj.PropertyTitle;
                    eventObj1.EventType = "Event";
                    eventObj1.AllDay = workOrderObj.workOrderDTO.IsAllDay;
                    eventObj1.EventColor = "#abd9b0";
                    eventObj1.EventIcon = "logoimage.png";
                    CustomResponse<string> responsedata1 = new CustomResponse<string>();
                    calenderObj.InsertCalendarDetails(eventObj1);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For updating workorder details
        /// </summary>
        /// <param name="workOrderObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateWorkOrder(WorkOrderDTO workOrderObj)
        {

            // Edits through the same EditWorkOrder call that AddWorkOrder uses when isEdit is
            // true, but writes no calendar events at all.
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                // The bare WorkOrderDTO is wrapped in a new AddWorkOrderDTO with only workOrderDTO
                // set, so basicWorkOrderInfo arrives unset. The id is read from
                // workOrderObj.WorkOrderId. A null workOrderObj throws here, which the catch
                // handles, and the empty response is returned.
                result = gridApiLayer.EditWorkOrder(workOrderObj.WorkOrderId, new AddWorkOrderDTO { workOrderDTO = workOrderObj });
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For fetching workorder details
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<WorkOrderViewDTO>> FetchWorkOrderDetails(string workOrderId, string clientId, string operation)
        {
            // Only workOrderId is checked. A null id skips the query and returns the empty
            // response with no message. A null clientId or operation is passed on unchanged.
            WorkOrderResponse<List<WorkOrderViewDTO>> result = new WorkOrderResponse<List<WorkOrderViewDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                // An empty-string id is not null, so it still reaches the data-access call.
                if (workOrderId != null)
                {
                    result = gridApiLayer.FetchWorkOrderDetails(workOrderId, clientId, operation);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For fetching area details
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<AreaDTO>> FetchAreaDetails(string clientId)
        {
            // A null clientId returns the new empty response without touching the database; any
            // other value, including an empty string, is queried.
            WorkOrderResponse<List<AreaDTO>> result = new WorkOrderResponse<List<AreaDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (clientId != null)
                {
                    result = gridApiLayer.FetchAreaDetails(clientId);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For fetching Property Types
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<PropertyTypeDTO>> FetchPropertyTypes(string clientId, string parentId, string artistFirmId)
        {
            // Only clientId guards the call. parentId and artistFirmId are forwarded even when
            // null, and the data-access layer decides what a missing filter means.
            WorkOrderResponse<List<PropertyTypeDTO>> result = new WorkOrderResponse<List<PropertyTypeDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (clientId != null)
                {
                    result = gridApiLayer.FetchPropertyTypes(clientId, parentId, artistFirmId);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// For searching user
        /// </summary>
        /// <param name="userSearchObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<UserDTO>> SearchUser(BOS_UserSearchDTO userSearchObj)
        {
            // Searches users through the user-management data-access class rather than the grid
            // one, then copies its response into the work-order response shape.
            WorkOrderResponse<List<UserDTO>> result = new WorkOrderResponse<List<UserDTO>>();
            try
            {
                BOS_UserManagementDAL usermanageDAl = new BOS_UserManagementDAL();
                // Set up beforehand so the copy below still works when userSearchObj is null. In
                // that case Data and Message take the defaults of a fresh CustomResponse.
                CustomResponse<List<UserDTO>> res = new CustomResponse<List<UserDTO>>();

                if (userSearchObj != null)
                {
                    res = usermanageDAl.SearchUserByUserType(userSearchObj);
                }
                // Only RData (copied to Data) and RCode (copied to Message) are carried over; the
                // CustomResponse status value is not copied.
                result.Data = res.RData;
                result.Message = res.RCode;
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;

        }
        /// <summary>
        /// For searching agent
        /// </summary>
        /// <param name="userAgentObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<Grid_API.DTO.AgentDTO>> SearchAgent(Grid_API.DTO.UserSearchDTO userAgentObj)
        {
            // Fully qualified types pick the Grid_API DTOs, so this search goes through the grid
            // data-access layer, unlike SearchUser. A null input returns the empty response.
            WorkOrderResponse<List<Grid_API.DTO.AgentDTO>> result = new WorkOrderResponse<List<Grid_API.DTO.AgentDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (userAgentObj != null)
                {
                    result = gridApiLayer.SearchAgent(userAgentObj);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;

        }
        /// <summary>
        /// For fetching artist's workorder details
        /// </summary>
        /// <param name="artistId"></param>
        /// <param name="workorderId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistWorkOderDTO>> FetchArtistWorkOrderDetailsById(string artistId, string workorderId, string clientId)
        {
            // Only artistId is guarded. workorderId and clientId pass through as given, even if
            // null.
            WorkOrderResponse<List<ArtistWorkOderDTO>> result = new WorkOrderResponse<List<ArtistWorkOderDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (artistId != null)
                {
                    result = gridApiLayer.FetchArtistWorkOrderDetailsById(artistId, workorderId, clientId);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For fetching all artist's workorders
        /// </summary>
        /// <param name="artistId"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<WorkOrderBasicInfo>> FetchAllArtistWorkOrders(string artistId, string clientId)
        {
            // A null artistId returns the empty response; clientId is forwarded unchecked.
            WorkOrderResponse<List<WorkOrderBasicInfo>> result = new WorkOrderResponse<List<WorkOrderBasicInfo>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (artistId != null)
                {
                    result = gridApiLayer.FetchAllArtistWorkOrders(artistId, clientId);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// For fetching all artist's based on date
        /// </summary>
        /// <param name="inputObj"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<ArtistScheduleOutputDTO>> FetchArtistsByScheduleDate(ArtistScheduleInputDTO inputObj)
        {
            // All filtering happens in the data-access layer; this method only skips the call when
            // inputObj is null.
            WorkOrderResponse<List<ArtistScheduleOutputDTO>> result = new WorkOrderResponse<List<ArtistScheduleOutputDTO>>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                if (inputObj != null)
                {
                    result = gridApiLayer.FetchArtistsByScheduleDate(inputObj);
                }
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetch Calendar details by clientid and userid
        /// </summary>
        /// <param name="appointments"></param>
        /// <returns></returns>
        public WorkOrderResponse<List<CalendarDTO>> FetchCalendarDetails(CalendarDTO appointments)
        {
            // The calendar methods differ from the work-order ones: on failure they copy the
            // exception text into Message, so callers see why the call failed.
            WorkOrderResponse<List<CalendarDTO>> result = new WorkOrderResponse<List<CalendarDTO>>();
            // Constructed before the try, so an exception from this constructor is not caught by
            // this method.
            CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();

            try
            {
                CustomResponse<List<CalendarDTO>> calendarResponse = new CustomResponse<List<CalendarDTO>>();
                calendarResponse = calenderObj.FetchCalendarDetails(appointments);
                // RCode becomes Message and RData becomes Data; nothing else from the calendar
                // response is kept.
                result.Message = calendarResponse.RCode;
                result.Data = calendarResponse.RData;
            }
            catch (CustomApplicationException custom)
            {
                // On either failure Message holds the exception text, and Data keeps its default
                // from construction.
                result.Message = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Insert Calendar Details
        /// </summary>
        /// <param name="appointments"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> InsertCalendarDetails(CalendarDTO appointments)
        {
            // Inserts one calendar event and reports only a message. It is the same data-access
            // insert that AddWorkOrder calls per artist, but here the response is passed back.
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();

            try
            {
                CustomResponse<string> calendarResponse = new CustomResponse<string>();
                calendarResponse = calenderObj.InsertCalendarDetails(appointments);
                result.Message = calendarResponse.RCode;
                // Data is set to null outright, so callers must read the outcome from Message
                // alone.
                result.Data = null;
            }
            catch (CustomApplicationException custom)
            {
                result.Message = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Update Calendar details
        /// </summary>
        /// <param name="appointments"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> UpdateCalendarDetails(CalendarDTO appointments)
        {
            // Returns the data-access response code in Message and a null Data, the same shape as
            // InsertCalendarDetails.
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();

            try
            {
                CustomResponse<string> calendarResponse = new CustomResponse<string>();
                calendarResponse = calenderObj.UpdateCalendarDetails(appointments);
                result.Message = calendarResponse.RCode;
                result.Data = null;
            }
            catch (CustomApplicationException custom)
            {
                result.Message = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Delete calendar events
        /// </summary>
        /// <param name="appointments"></param>
        /// <returns></returns>
        public WorkOrderResponse<string> DeleteCalendarEvents(CalendarDTO appointments)
        {
            WorkOrderResponse<string> result = new WorkOrderResponse<string>();
            // Created outside the try, like the other calendar methods, so constructor failures
            // propagate to the caller.
            CalendarDataAccessLayer calenderObj = new CalendarDataAccessLayer();
            try
            {
                CustomResponse<bool> calendarResponse = new CustomResponse<bool>();
                calendarResponse = calenderObj.DeleteCalendarEvents(appointments);
                result.Message = calendarResponse.RCode;
                // The boolean outcome is turned into text: true becomes "True" and false becomes
                // "False". A null RData would not compile for bool, so this line always produces
                // one of those two strings.
                result.Data = calendarResponse.RData.ToString();
            }
            catch (CustomApplicationException custom)
            {
                // A failure leaves Data at its default and puts the exception text in Message.
                result.Message = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<CalendarDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Adds Product Catalog
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public ProductInfo<ProductDetailsDTO> AddProduct(ProductDTO product)
        {
            // A failure returns this newly built ProductInfo with no error text set, so callers
            // cannot tell a failure from an empty result by a message.
            ProductInfo<ProductDetailsDTO> result = new ProductInfo<ProductDetailsDTO>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.AddProduct(product);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Update Product Catalog
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public string UpdateProduct(ProductDTO product, string tokenID)
        {
            // The returned string comes from the product update alone. On failure it stays
            // string.Empty.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                // The product row is updated first, and the area association below runs only after
                // that returns.
                result = gridApiLayer.UpdateProduct(product);

                // Area links are rewritten only when Area is non-null. The association's
                // CustomResponse is not merged into the returned string, and that method records
                // its own errors in its own response, so an area failure does not change what this
                // method returns.
                if (product.Area != null)
                {
                    AssociateProductToArea(product);
                }

            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Updates Product Status
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public string ChangeProductStatus(ProductDTO product)
        {
            // Passes the whole DTO to the status change; on any failure the caller gets
            // string.Empty.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.ChangeProductStatus(product);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch All Products
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public ProductDetailsDTOList FetchAllProducts(string artistFirmID)
        {
            // Lists products for one artist firm; a failure returns a newly constructed list
            // object.
            ProductDetailsDTOList result = new ProductDetailsDTOList();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchAllProducts(artistFirmID);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns Product By Id
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public CustomResponse<ProductDTO> FetchProductByID(string productID)
        {
            // Failures set Status to 1 and put the exception text in RCode, while RData keeps its
            // default. This is the error shape used by the single-item fetch methods in this file.
            CustomResponse<ProductDTO> result = new CustomResponse<ProductDTO>();
            // Created outside the try, so a constructor failure propagates instead of producing
            // Status 1.
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchProductByID(productID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<ProductDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Returns Package By Id
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public CustomResponse<PackageDTO> FetchPackageByID(string packageID)
        {
            // Same shape as FetchProductByID: the package or, on failure, Status 1 with the
            // message in RCode.
            CustomResponse<PackageDTO> result = new CustomResponse<PackageDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchPackageByID(packageID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<PackageDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Associates Product To Area
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociateProductToArea(ProductDTO products)
        {
            // Builds an XML list of area and price pairs from products.Area and sends it, with the
            // DTO, to the data-access layer.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer IaDataAccessLayer = new Grid_APIDataAccessLayer();
            // Stays empty when Area is null, and that empty string is still passed to the
            // data-access call below.
            string productXml = string.Empty;
            try
            {
                if (products.Area != null)
                {
                    // Worked example: areas A1 priced 100 and A2 priced 150 give
                    // <root><AreaProduct AreaId="A1" AreaProductPrice="100"/><AreaProduct
                    // AreaId="A2" AreaProductPrice="150"/></root>.
                    productXml = "<root>";
                    for (int i = 0; i < products.Area.Count; i++)
                    {
                        // Each area becomes one self-closing AreaProduct element. The
                        // AreaProductPrice attribute takes its value from the area's
                        // AreaPackagePrice field.
                        productXml = productXml + "<AreaProduct AreaId=\"" + products.Area[i].AreaId + "\"" +
                              " AreaProductPrice=\"" + products.Area[i].AreaPackagePrice + "\"";

                        productXml = productXml + "/>";

                    }


                    // An empty Area list still yields "<root></root>", which is different from the
                    // empty string produced when Area is null.
                    productXml = productXml + "</root>";
                }


                // Unlike the package and artist association methods, this one has no token check,
                // and it builds the XML itself instead of taking it from the caller.
                result = IaDataAccessLayer.AssociateProductToArea(products, productXml);
            }
            catch (CustomApplicationException custom)
            {
                // On failure RData and RCode both carry the exception message and Status is set to
                // 1. This is the error shape of the association and write methods.
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Add Package Catalog
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public PackageInfo<PackageDetailsDTO> AddPackage(PackageDTO package)
        {
            // Returns the data-access PackageInfo. A failure yields a newly built one with no
            // message. The type argument passed to the handler differs from the one in
            // UpdatePackage.
            PackageInfo<PackageDetailsDTO> result = new PackageInfo<PackageDetailsDTO>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.AddPackage(package);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<ProductDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Update Package Catalog
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public string UpdatePackage(PackageDTO package)
        {
            // Returns the data-access string result, or string.Empty after any exception.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.UpdatePackage(package);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<PackageDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Updates Package Status
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public string ChangePackageStatus(PackageDTO package)
        {
            // Same contract as ChangeProductStatus, applied to packages.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.ChangePackageStatus(package);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<PackageDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch All Packages
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public PackageDetailsDTOList FetchAllPackages(string artistFirmID)
        {
            // Lists packages for one artist firm; the firm id is not checked here.
            PackageDetailsDTOList result = new PackageDetailsDTOList();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchAllPackages(artistFirmID);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<PackageDetailsDTOList>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// FetchProductAdOnsPerArea
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public AreaAdOnDTOListDTO FetchProductAdOnsPerArea(string areaId)
        {
            // Returns the add-ons for one area. On failure the caller receives a new empty
            // AreaAdOnDTOListDTO.
            AreaAdOnDTOListDTO result = new AreaAdOnDTOListDTO();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchProductAdOnsPerArea(areaId);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaAdOnDTOListDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch_WorkOrderProductAdOnsPerArea
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public AreaAdOnDTOListDTO Fetch_WorkOrderProductAdOnsPerArea(string areaId)
        {
            // Same inputs and return shape as FetchProductAdOnsPerArea, but calls a separate
            // data-access query for the work-order context.
            AreaAdOnDTOListDTO result = new AreaAdOnDTOListDTO();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.Fetch_WorkOrderProductAdOnsPerArea(areaId);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaAdOnDTOListDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// FetchPackagesPerArea
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public AreaPackageListDTO FetchPackagesPerArea(string areaId, string searchType)
        {
            // searchType is forwarded as given; how it changes the query is decided in the
            // data-access layer.
            AreaPackageListDTO result = new AreaPackageListDTO();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchPackagesPerArea(areaId, searchType);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<AreaPackageListDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Associates Package To Product
        /// </summary>
        /// <param name="package"></param>
        /// <param name="productXml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociatePackagesToProducts(PackageDTO package, string productXml)
        {
            // Token-gated: the data-access call runs only when package.TokenID passes
            // IsTokenValid. productXml is passed through exactly as supplied.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer IaDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                // A null package throws here before any token check, and the general catch turns
                // that into Status 1 with the message.
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(package.TokenID))
                {
                    result = IaDataAccessLayer.AssociatePackagesToProducts(package, productXml);
                }
                else
                {
                    // Rejected token: RData and RCode both hold the unAuthorized code, Status is
                    // 1, and no database call is made.
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Associates Package to Area
        /// </summary>
        /// <param name="package"></param>
        /// <param name="areaXml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociatePackagesToArea(PackageDTO package, string areaXml)
        {
            // Same token gate and error shape as AssociatePackagesToProducts; areaXml is passed
            // through unchanged.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer IaDataAccessLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(package.TokenID))
                {
                    result = IaDataAccessLayer.AssociatePackagesToArea(package, areaXml);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Adds Area
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public CustomResponse<string> AddArea(AreaDTO area)
        {
            // Creates an area only when area.TokenID passes IsTokenValid; otherwise it returns the
            // unAuthorized code in both RData and RCode.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(area.TokenID))
                {
                    result = gridApiLayer.AddArea(area);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;

        }
        /// <summary>
        /// Update Area
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public CustomResponse<string> UpdateArea(AreaDTO area)
        {
            // Same token gate as AddArea before updating the area.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(area.TokenID))
                {
                    result = gridApiLayer.UpdateArea(area);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Returns Area By Id
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public CustomResponse<AreaDTO> FetchAreaByID(string areaID)
        {
            // No token check. Failures set Status and RCode but leave RData unset, matching the
            // other single-item fetches.
            CustomResponse<AreaDTO> result = new CustomResponse<AreaDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchAreaByID(areaID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;

        }
        /// <summary>
        /// Delete Area
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public CustomResponse<string> DeleteArea(string areaID)
        {
            // Deletes by id with no token check, unlike AddArea and UpdateArea. Errors follow the
            // RData, Status and RCode pattern.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.DeleteArea(areaID);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Associates Area to Products
        /// </summary>
        /// <param name="area"></param>
        /// <param name="productXml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociateAreaToProducts(AreaDTO area, string productXml)
        {
            // productXml is passed through untouched and there is no token check; only exceptions
            // change the response here.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AssociateAreaToProducts(area, productXml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetch Artist Based On Artist Firm
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArtistFirm(string artistFirmID, string searchText)
        {
            // Both the firm id and the search text go to the data-access layer unchecked; the
            // filtering happens there.
            CustomResponse<List<ArtistDTO>> result = new CustomResponse<List<ArtistDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchArtistBasedOnArtistFirm(artistFirmID, searchText);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch Area Based On Artist Firm
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public CustomResponse<List<AreaDTO>> FetchAreaBasedOnArtistFirm(string artistFirmID, string searchText, string artistId)
        {
            // The three filters are forwarded as given, and a failure sets Status 1 with the
            // message in RCode.
            CustomResponse<List<AreaDTO>> result = new CustomResponse<List<AreaDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchAreaBasedOnArtistFirm(artistFirmID, searchText, artistId);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<AreaDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Add Subscription Plan
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public SubscriptionInfo<SubscriptionDetailsDTO> AddSubscription(SubscriptionDTO subscription)
        {
            // A failure returns a new SubscriptionInfo with no message, the same behaviour as
            // AddProduct and AddPackage.
            SubscriptionInfo<SubscriptionDetailsDTO> result = new SubscriptionInfo<SubscriptionDetailsDTO>();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.AddSubscription(subscription);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDetailsDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Update Subscription
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public string UpdateSubscription(SubscriptionDTO subscription)
        {
            // Returns the data-access string result, or string.Empty after an exception.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.UpdateSubscription(subscription);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Updates Subscription Status
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public string ChangeSubscriptionStatus(SubscriptionDTO subscription)
        {
            // Same contract as UpdateSubscription, but calls the status-change query.
            string result = string.Empty;
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.ChangeSubscriptionStatus(subscription);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDTO>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch All Subscriptions
        /// </summary>
        /// <returns></returns>
        public SubscriptionDetailsDTOList FetchAllSubscriptions(string clientId)
        {
            // Lists subscriptions for one client; a failure returns a newly constructed list.
            SubscriptionDetailsDTOList result = new SubscriptionDetailsDTOList();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchAllSubscriptions(clientId);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<SubscriptionDetailsDTOList>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch agent subscriptions
        /// </summary>
        /// <returns></returns>
        public AgentSubscriptionPackagesList FetchAgentSubscriptions(string agentId)
        {
            // Returns an agent's subscription packages, or a newly constructed list on failure.
            AgentSubscriptionPackagesList result = new AgentSubscriptionPackagesList();
            try
            {
                Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                result = gridApiLayer.FetchAgentSubscriptions(agentId);
            }
            catch (CustomApplicationException custom)
            {
                ExceptionUtility.HandleCustomApplicationException<AgentSubscriptionPackagesList>(custom);
            }
            catch (Exception ex)
            {
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Add Customer
        /// </summary>
        /// <param name="agent"></param>
        /// <returns></returns>
        public WorkOrderResponse<CustomerDTO> AddUpdateCustomer(CustomerDTO agent, string operationType, AddressDTO addressDtoObj, MailAddressDTO mailaddressDtoObj, AddressDTO businessAddressDtoObj)
        {
            // operationType must be exactly "Add" or "Edit", matched case-sensitively. Any other
            // value returns this empty response without doing anything.
            WorkOrderResponse<CustomerDTO> result = new WorkOrderResponse<CustomerDTO>();
            // Declared outside the try so the catch can see whether a user account was created
            // before the failure.
            Brarolio.Service_DTO.UserResponse<UserDTO> userResult = new Brarolio.Service_DTO.UserResponse<UserDTO>();
            try
            {
                if (operationType == "Add")
                {
                    // Step one of Add: create the user account. The customer record and address
                    // are written only when UserData comes back non-null.
                    userResult = new BOS_UserManagementDAL().AddUserInformation(agent);
                    if ((userResult.UserData != null))
                    {
                        Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                        // The customer record is built from the new account's data together with
                        // the submitted DTO.
                        result = gridApiLayer.AddCustomer(userResult.UserData, agent);
                        if (addressDtoObj != null)
                        {
                            WorkOrderResponse<string> resultDTO = new WorkOrderResponse<string>();
                            // The address is linked to the newly created user id before it is
                            // saved. The address type passed is the fixed string "Artist",
                            // alongside the mailing and business addresses.
                            addressDtoObj.UserID = userResult.UserData.UserID;
                            gridApiLayer.UpdateUserAddress(addressDtoObj, agent.TokenID, "Artist", mailaddressDtoObj, businessAddressDtoObj);
                        }
                    }
                    else if (userResult.Message == "User already exists")
                    {
                        // When the account already exists, nothing new is created. The existing
                        // user is linked to the firm instead, with agent passed in two argument
                        // positions. Any other failure message from AddUserInformation leaves
                        // result empty.
                        result = new Grid_APIDataAccessLayer().AssociateArtistFirmCustomers(agent, addressDtoObj, mailaddressDtoObj, agent);
                    }
                }
                else if (operationType == "Edit")
                {
                    BOS_UserManagementDAL usermanageDAL = new BOS_UserManagementDAL();
                    // The user-management update's text becomes the message. Only the exact
                    // success string below lets the customer record and addresses be updated; any
                    // other text is returned as the message.
                    result.Message = usermanageDAL.UpdateUserInformation(agent);

                    if (result.Message == "User Updated Successfully")
                    {
                        Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                        // On success, result is replaced by the customer update's response, so the
                        // earlier success text is no longer in Message.
                        result = gridApiLayer.UpdateCustomer(agent);
                        // Update User Address
                        WorkOrderResponse<string> resultDTO = new WorkOrderResponse<string>();
                        // The addresses are updated after the customer record, with the same
                        // "Artist" type string as the Add path.
                        gridApiLayer.UpdateUserAddress(addressDtoObj, agent.TokenID, "Artist", mailaddressDtoObj, businessAddressDtoObj);
                    }
                }
            }
            catch (CustomApplicationException custApp)
            {
                // Rollback: if an account with a non-empty id was created during this call, the
                // account is set to status "Delete", with the creator recorded as the modifier.
                // Edit runs never set userResult.UserData, so they skip this step.
                if (userResult.UserData != null && userResult.UserData.UserID != null && userResult.UserData.UserID != "")
                {
                    BOS_UserManagementDAL userManage = new BOS_UserManagementDAL();
                    UserStatus usrstat = new UserStatus();
                    usrstat.ClientID = agent.ClientID;
                    usrstat.UserID = userResult.UserData.UserID;
                    usrstat.OperationType = "Delete";
                    usrstat.ModifiedBy = agent.CreatedByUserID;
                    userManage.ChangeUserStatus(usrstat);
                }
                // The exception is rethrown, wrapped with the message "SQLException",
                // IsApplicationError true and IsHandled false. Exceptions of any other type are
                // not caught in this method at all.
                throw new CustomApplicationException("SQLException", custApp) { IsApplicationError = true, IsHandled = false };
            }
            return result;
        }

        /// <summary>
        /// Add Artist
        /// </summary>
        /// <param name="artist"></param>
        /// <returns></returns>
        public WorkOrderResponse<ArtistDTO> AddUpdateArtist(ArtistDTO artist, string operationType)
        {
            // Same Add and Edit dispatch as AddUpdateCustomer, but without address handling and
            // without the "already exists" branch.
            WorkOrderResponse<ArtistDTO> result = new WorkOrderResponse<ArtistDTO>();
            try
            {
                if (operationType == "Add")
                {
                    Brarolio.Service_DTO.UserResponse<UserDTO> userResult = new Brarolio.Service_DTO.UserResponse<UserDTO>();
                    userResult = new BOS_UserManagementDAL().AddUserInformation(artist);

                    if ((userResult.UserData != null))
                    {
                        Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                        // The new account's id is copied onto the DTO before AddArtist, because
                        // AddArtist receives only the DTO.
                        artist.UserID = userResult.UserData.UserID;
                        result = gridApiLayer.AddArtist(artist);
                    }
                }
                else if (operationType == "Edit")
                {
                    BOS_UserManagementDAL usermanageDAL = new BOS_UserManagementDAL();
                    // The artist profile is updated only when the user-management update returns
                    // exactly "User Updated Successfully". Otherwise that text is the returned
                    // message.
                    result.Message = usermanageDAL.UpdateUserInformation(artist);
                    if (result.Message == "User Updated Successfully")
                    {
                        Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
                        result = gridApiLayer.UpdateArtistDetails(artist);
                    }
                }
            }
            catch (CustomApplicationException custApp)
            {
                // Wrapped and rethrown like AddUpdateCustomer, but an account already created is
                // left with its status unchanged.
                throw new CustomApplicationException("SQLException", custApp) { IsApplicationError = true, IsHandled = false };
            }
            return result;
        }

        /// <summary>
        /// Associate Artist to Area
        /// </summary>
        /// <param name="artist"></param>
        /// <param name="areaXml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociateArtistToArea(ArtistDTO artist, string areaXml)
        {
            // Token-gated on artist.TokenID; areaXml goes to the data-access layer unchanged.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(artist.TokenID))
                {
                    result = gridApiLayer.AssociateArtistToArea(artist, areaXml);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Associate Artist to Products
        /// </summary>
        /// <param name="artist"></param>
        /// <param name="productXml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociateArtistsToProducts(ArtistDTO artist, string productXml)
        {
            // Same gate and error shape as AssociateArtistToArea, for the artist-to-product XML.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(artist.TokenID))
                {
                    result = gridApiLayer.AssociateArtistsToProducts(artist, productXml);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// To get artist List Based on area
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public CustomResponse<List<ArtistDTO>> FetchArtistBasedOnArea(string areaID, string searchText)
        {
            // Both filters are forwarded as given. On failure RData keeps its default and Status
            // is 1.
            CustomResponse<List<ArtistDTO>> result = new CustomResponse<List<ArtistDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchArtistBasedOnArea(areaID, searchText);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistDTO>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Get Artist By ID
        /// </summary>
        /// <param name="artistID"></param>
        /// <returns></returns>
        public CustomResponse<ArtistDTO> FetchArtistByID(string artistID)
        {
            // Fetches one artist; failures put the message in RCode and set Status 1.
            CustomResponse<ArtistDTO> result = new CustomResponse<ArtistDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchArtistByID(artistID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Add ArtistFirm
        /// </summary>
        /// <returns></returns>
        public CustomResponse<string> AddArtistFirm(ArtistFirmDTO artistFirm)
        {
            // Token-gated create of an artist firm; a rejected token returns the unAuthorized code
            // and makes no database call.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(artistFirm.TokenID))
                {
                    result = gridApiLayer.AddArtistFirm(artistFirm);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Update ArtistFirms
        /// </summary>
        /// <returns></returns>
        public CustomResponse<string> UpdateArtistFirm(ArtistFirmDTO artistFirm)
        {
            // Same token gate as AddArtistFirm before the update.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(artistFirm.TokenID))
                {
                    result = gridApiLayer.UpdateArtistFirm(artistFirm);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Delete Artist Firm
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public CustomResponse<string> DeleteArtistFirm(string artistFirmID)
        {
            // Deletes a firm by id with no token check. A failure copies the message into both
            // RData and RCode.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.DeleteArtistFirm(artistFirmID);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Associate Artist Firm to Specialities and Price's
        /// </summary>
        /// <param name="artistfirm"></param>
        /// <param name="specxml"></param>
        /// <returns></returns>
        public CustomResponse<string> AssociateSpecialitiesToArtistFirm(ArtistFirmDTO artistfirm, string specxml)
        {
            // specxml is forwarded untouched. The only handling here is converting exceptions into
            // the Status 1 response.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.AssociateSpecialitiesToArtistFirm(artistfirm, specxml);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch Artist Firm By ID
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public CustomResponse<ArtistFirmDTO> FetchArtistFirmByID(string artistFirmID)
        {
            // Single-item fetch: a failure sets Status and RCode only.
            CustomResponse<ArtistFirmDTO> result = new CustomResponse<ArtistFirmDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchArtistFirmByID(artistFirmID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Change Artist Status
        /// </summary>
        /// <param name="artist"></param>
        /// <returns></returns>
        public CustomResponse<string> ChangeArtistStatus(ArtistDTO artist)
        {
            // Unlike the other write methods, a failure here sets only Status and RCode, and RData
            // keeps whatever it had.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.ChangeArtistStatus(artist);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Email Verification
        /// </summary>
        /// <param name="emailID"></param>
        /// <returns></returns>
        public CustomResponse<string> CheckEmailUniqueness(string emailID)
        {
            // Validates the format first, and only a well-formed address reaches the uniqueness
            // query.
            CustomResponse<string> result = new CustomResponse<string>();
            BOS_UserManagementDAL userMngmtObj = new BOS_UserManagementDAL();
            // Pattern, matched case-insensitively against the whole string: the local part is
            // letters, digits and the listed symbols, with dots only between non-empty runs. Then
            // comes @, one or more labels each followed by a dot, and a final label. Labels are
            // letters, digits and hyphens and cannot start or end with a hyphen. A domain without
            // any dot fails.
            Regex regex = new Regex(@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
            RegexOptions.IgnoreCase);
            try
            {
                // A null or empty input returns RData "Required" with Status 1 and leaves RCode
                // unset.
                if (string.IsNullOrEmpty(emailID))
                {
                    result.RData = "Required";
                    result.Status = 1;
                }
                else if (regex.IsMatch(emailID))
                {
                    // Only here is the response replaced by the user-management result, which
                    // decides whether the address is already taken.
                    result = userMngmtObj.CheckEmailUniqueness(emailID);
                }
                else
                {
                    // A non-matching input is rejected before any database call, so only the
                    // format error comes back.
                    result.RData = "Invalid Email Address";
                    result.Status = 1;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Add Brokerage Firm
        /// </summary>
        /// <param name="brokerage"></param>
        /// <returns></returns>
        public CustomResponse<string> AddBrokerageFirm(BrokerageDTO brokerage)
        {
            // Token-gated create of a brokerage firm; the token is read from brokerage.TokenID.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(brokerage.TokenID))
                {
                    result = gridApiLayer.AddBrokerageFirm(brokerage);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Update Brokerage Firm
        /// </summary>
        /// <param name="brokerage"></param>
        /// <returns></returns>
        public CustomResponse<string> UpdateBrokerageFirm(BrokerageDTO brokerage)
        {
            // Same token gate and error shape as AddBrokerageFirm, for updates.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(brokerage.TokenID))
                {
                    result = gridApiLayer.UpdateBrokerageFirm(brokerage);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetch Brokerage Firm By ID
        /// </summary>
        /// <param name="brokerageID"></param>
        /// <returns></returns>
        public CustomResponse<BrokerageDTO> FetchBrokerageFirmByID(string brokerageID)
        {
            // Fetches one brokerage firm with no token check; a failure sets Status 1 and RCode.
            CustomResponse<BrokerageDTO> result = new CustomResponse<BrokerageDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchBrokerageFirmByID(brokerageID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Fetch all brokerage firm based on artistfirm
        /// </summary>
        /// <param name="artistFirmID"></param>
        /// <returns></returns>
        public CustomResponse<IList<BrokerageDTO>> FetchAllBrokerageFirm(string artistFirmID, SearchByQueryDTO broSearchObj)
        {
            // broSearchObj is passed through unchanged to filter the firm's brokerages; a failure
            // leaves RData at its default.
            CustomResponse<IList<BrokerageDTO>> result = new CustomResponse<IList<BrokerageDTO>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchAllBrokerageFirm(artistFirmID, broSearchObj);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// Connect with marketplace
        /// </summary>
        /// <param name="artist"></param>
        /// <returns></returns>
        public CustomResponse<string> ConnectWithMarketPlace(ArtistDTO artist)
        {
            // Token-gated on artist.TokenID; a rejected token returns the unAuthorized code
            // without calling the data-access layer.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                if (BOS_CommonUtility.CommonUtility.IsTokenValid(artist.TokenID))
                {
                    result = gridApiLayer.ConnectWithMarketPlace(artist);
                }
                else
                {
                    result.RData = unAuthorized;
                    result.Status = 1;
                    result.RCode = unAuthorized;
                }
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch Agent related ArtistFirms
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<CustomerArtistFirm> FetchAgentArtistFirms(string userID)
        {
            // Returns the artist firms linked to one user. A failure sets Status 1 with the
            // message in RCode.
            CustomResponse<CustomerArtistFirm> result = new CustomResponse<CustomerArtistFirm>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchAgentArtistFirms(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<CustomerArtistFirm>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Narrows the firm lookup by both the user and a firm id. Otherwise it has the same error
        /// handling as FetchAgentArtistFirms.
        /// </summary>
        public CustomResponse<CustomerArtistFirm> FetchBrokerageArtistFirms(string userID, string firmID)
        {
            CustomResponse<CustomerArtistFirm> result = new CustomResponse<CustomerArtistFirm>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchBrokerageArtistFirms(userID, firmID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<CustomerArtistFirm>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// For updating workorder location for Add workorder GMP
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public CustomResponse<string> UpdateWorkOrderLocation(AddressDTO address)
        {
            // Passes the address straight to the data-access update. Failures set Status 1 and
            // RCode and leave RData unset.
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.UpdateWorkOrderLocation(address);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Fetch the user billing history 
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public CustomResponse<BillingHistoryList> FetchBillingHistory(Stripe_BillingInput transaction)
        {
            // A single entry point for two queries, chosen by transaction.Operation.
            CustomResponse<BillingHistoryList> result = new CustomResponse<BillingHistoryList>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                // A null or empty Operation fetches billing history. Any non-empty value, whatever
                // its text, fetches service charges instead.
                if (String.IsNullOrEmpty(transaction.Operation))
                {
                    result = gridApiLayer.FetchBillingHistory(transaction);
                }
                else
                {
                    result = gridApiLayer.FetchServiceCharges(transaction);
                }
            }
            catch (CustomApplicationException custom)
            {
                // A null transaction throws at the Operation check and ends up here or in the
                // general catch, with Status 1.
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<BillingHistoryList>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// To get user details by ID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<ArtistDTO> FetchUserDetailsByID(string userID)
        {
            // Looks up any user by id and returns the details in an ArtistDTO shape; the usual
            // Status 1 and RCode apply on failure.
            CustomResponse<ArtistDTO> result = new CustomResponse<ArtistDTO>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchUserDetailsByID(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<ArtistDTO>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// To FetchArtistWOEmbedCode based on artist
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CustomResponse<List<ArtistWOEmbedCode>> FetchArtistWOEmbedCode(string userID)
        {
            // Lists embed codes for one user; failures set Status 1 and RCode only.
            CustomResponse<List<ArtistWOEmbedCode>> result = new CustomResponse<List<ArtistWOEmbedCode>>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.FetchArtistWOEmbedCode(userID);
            }
            catch (CustomApplicationException custom)
            {
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<List<ArtistWOEmbedCode>>(custom);
            }
            catch (Exception ex)
            {
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Deletes one embed code by id with no token check. Failures copy the message into RData
        /// and RCode and set Status 1.
        /// </summary>
        public CustomResponse<string> DeleteArtistEmbedCode(string embedCodeID)
        {
            CustomResponse<string> result = new CustomResponse<string>();
            Grid_APIDataAccessLayer gridApiLayer = new Grid_APIDataAccessLayer();
            try
            {
                result = gridApiLayer.DeleteArtistEmbedCode(embedCodeID);
            }
            catch (CustomApplicationException custom)
            {
                result.RData = custom.Message;
                result.Status = 1;
                result.RCode = custom.Message;
                ExceptionUtility.HandleCustomApplicationException<string>(custom);
            }
            catch (Exception ex)
            {
                result.RData = ex.Message;
                result.Status = 1;
                result.RCode = ex.Message;
                ExceptionUtility.LogException(ex);
            }
            return result;
        }

        /// <summary>
        /// The code returned in both RData and RCode whenever an IsTokenValid check fails. It is
        /// shared by every token-gated method in this class.
        /// </summary>
        private readonly string unAuthorized = "T401";
    }
}
