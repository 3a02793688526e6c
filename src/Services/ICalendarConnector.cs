/*
 * Contract for adding a calendar appointment with start, end, text fields, an all-day flag, and
 * enum choices for reminder and availability status.
 */
using System;

namespace TorvoNex.Services
{
    public enum AppointmentReminder
    {
        none, five, fifteen, thirty
    }
    public enum AppointmentStatus
    {
        busy, free, tentative, outofoffice
    }
    public interface ICalendarConnector
    {
        void AddAppointment(DateTime startTime, DateTime endTime, string subject, string location, string details, bool isAllDay,
                       AppointmentReminder reminder, AppointmentStatus status);
    }
}
