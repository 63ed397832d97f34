/*
 * Maps calendar event reads and writes onto stored procedures through one CommonDataAccessLayer. A
 * fetch goes through FetchData and turns the first result table into CalendarDTO objects. Insert,
 * update and delete build a parameter set from the DTO: EventCommand, which EventIDCommand extends
 * with the event id. They pass it to Run, which executes it in its own transaction. Save and
 * DeleteCalendarEvents then repackage the procedure's message and status code into a
 * CustomResponse, and every path turns a SqlException into a CustomApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Brarolio.Helper;
using Brarolio.Service_DataAccessLayer;
using Brarolio.Service_DTO;
using Grid_API.DTO;

namespace BOS_CalendarDataAccessLayer
{
    /// <summary>
    /// Calendar events of a user (Proc_BOS_Calendar_* procedures); RCode carries each procedure's
    /// @returnMessage and Status its @statusCode (0 is success).
    /// </summary>
    public class CalendarDataAccessLayer
    {
        /// <summary>
        /// The data layer keeps no fields of its own, so every call through this shared instance
        /// works independently of the others.
        /// </summary>
        private readonly CommonDataAccessLayer commonUtilityDal = new CommonDataAccessLayer();

        public CustomResponse<List<CalendarDTO>> FetchCalendarDetails(CalendarDTO calendar)
        {
            CustomResponse<List<CalendarDTO>> response = new CustomResponse<List<CalendarDTO>>();
            ResponseDTO<DataSet> result;
            try
            {
                SqlCommand command = new SqlCommand();
                command.Parameters.Add(new SqlParameter { ParameterName = "@clientId", Value = calendar.ClientId, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter { ParameterName = "@userUniqueID", Value = calendar.UserUniqueID, DbType = DbType.String });
                command.Parameters.Add(new SqlParameter { ParameterName = "@calendarTypeID", Value = calendar.CalendarTypeID, DbType = DbType.String });
                // isSqlCommand true adds the @returnMessage/@statusCode outputs that become RCode
                // and Status; a read runs without a transaction.
                result = commonUtilityDal.FetchData("Proc_BOS_Calendar_FetchEvents", command, true, false);
            }
            catch (SqlException ex)
            {
                // Only a SqlException is wrapped, with IsHandled false so ExceptionUtility logs it
                // once further up; any other exception reaches the caller unchanged.
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
            List<CalendarDTO> events = new List<CalendarDTO>();
            // A procedure that returns no result set leaves the DataSet without tables, giving an
            // empty list rather than an error; only the first table is read.
            if (result.RData.Tables.Count > 0)
            {
                foreach (DataRow row in result.RData.Tables[0].Rows)
                {
                    // AllDay alone is guarded against DBNull because Convert.ToBoolean throws on
                    // it, while Convert.ToString accepts DBNull without throwing.
                    events.Add(new CalendarDTO
                    {
                        AllDay = row["AllDay"] != DBNull.Value && Convert.ToBoolean(row["AllDay"]),
                        CalendarTypeID = Convert.ToString(row["CalendarTypeID"]),
                        ClientId = Convert.ToString(row["ClientId"]),
                        Description = Convert.ToString(row["Description"]),
                        End = Convert.ToString(row["End"]),
                        EventColor = Convert.ToString(row["EventColor"]),
                        EventIcon = Convert.ToString(row["EventIcon"]),
                        EventID = Convert.ToString(row["EventID"]),
                        EventType = Convert.ToString(row["EventType"]),
                        Start = Convert.ToString(row["Start"]),
                        Subject = Convert.ToString(row["Subject"]),
                        UserUniqueID = Convert.ToString(row["UserUniqueID"])
                    });
                }
            }
            response.RData = events;
            // RCode and Status are copied even when the list is empty, so the caller can tell a
            // failed fetch from a user with no events.
            response.RCode = result.RCode;
            response.Status = result.Status;
            return response;
        }

        public CustomResponse<string> InsertCalendarDetails(CalendarDTO calendar)
        {
            // Sends the twelve event fields without an event id; Save hands the procedure's
            // message back as both RData and RCode.
            return Save("Proc_BOS_Calendar_InsertEvent", EventCommand(calendar));
        }

        public CustomResponse<string> UpdateCalendarDetails(CalendarDTO calendar)
        {
            // The same fields as an insert plus @eventID, which picks the event to change.
            return Save("Proc_BOS_Calendar_UpdateEvent", EventIDCommand(calendar));
        }

        // RData tells whether the procedure reported success.
        public CustomResponse<bool> DeleteCalendarEvents(CalendarDTO calendar)
        {
            // Execute reads a NULL @statusCode as 0, so a procedure that never sets it counts as a
            // successful delete.
            ResponseDTO<int> result = Run("Proc_BOS_Calendar_DeleteEvents", EventIDCommand(calendar));
            return new CustomResponse<bool> { RData = result.Status == 0, RCode = result.RCode, Status = result.Status };
        }

        private CustomResponse<string> Save(string procedureName, SqlCommand command)
        {
            ResponseDTO<int> result = Run(procedureName, command);
            // RData repeats RCode so callers reading either field get the procedure's message; the
            // affected row count from Run is dropped.
            return new CustomResponse<string> { RData = result.RCode, RCode = result.RCode, Status = result.Status };
        }

        private ResponseDTO<int> Run(string procedureName, SqlCommand command)
        {
            try
            {
                // isTransactional makes Execute begin a transaction around this single call,
                // commit it on success and roll it back on failure.
                return commonUtilityDal.AddUpdateData(procedureName, command, isSqlCommand: true, isTransactional: true);
            }
            catch (SqlException ex)
            {
                throw new CustomApplicationException("SQLException", ex) { IsApplicationError = true, IsHandled = false };
            }
        }

        private static SqlCommand EventCommand(CalendarDTO calendar)
        {
            SqlCommand command = new SqlCommand();
            command.Parameters.Add(new SqlParameter { ParameterName = "@clientId", Value = calendar.ClientId, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@userUniqueID", Value = calendar.UserUniqueID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@tokenID", Value = calendar.TokenID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@calendarTypeID", Value = calendar.CalendarTypeID, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@subject", Value = calendar.Subject, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@description", Value = calendar.Description, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@start", Value = calendar.Start, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@end", Value = calendar.End, DbType = DbType.String });
            // @allDay is the one non-string parameter; the others, Start and End among them, are
            // sent as strings.
            command.Parameters.Add(new SqlParameter { ParameterName = "@allDay", Value = calendar.AllDay, DbType = DbType.Boolean });
            command.Parameters.Add(new SqlParameter { ParameterName = "@eventType", Value = calendar.EventType, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@eventColor", Value = calendar.EventColor, DbType = DbType.String });
            command.Parameters.Add(new SqlParameter { ParameterName = "@eventIcon", Value = calendar.EventIcon, DbType = DbType.String });
            return command;
        }

        // An existing event's values and the id of the event they change.
        private static SqlCommand EventIDCommand(CalendarDTO calendar)
        {
            SqlCommand command = EventCommand(calendar);
            command.Parameters.Add(new SqlParameter { ParameterName = "@eventID", Value = calendar.EventID, DbType = DbType.String });
            return command;
        }
    }
}
