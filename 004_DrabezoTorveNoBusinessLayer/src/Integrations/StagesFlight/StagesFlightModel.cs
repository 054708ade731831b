/*
 * Plain data-transfer shapes for users, instructors, sessions, bikes and bookings, with no
 * behaviour of their own. Read shapes carry an Id and create-request shapes have none. A
 * StagesBooking nests a full StagesSession and StagesBike, while StagesBookingCreateRequest refers
 * to user, session and bike only by integer ids.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.StagesFlight
{
    /// <summary>
    /// Declares no members, and its explicit parameterless constructor does nothing beyond what the
    /// default one would.
    /// </summary>
    public class StagesFlightModel
    {
        public StagesFlightModel()
        {
        }
    }

    public class StagesUser
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }


        public StagesUser()
        {
        }
    }

    public class StagesUserCreateRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Unlike StagesUser, the create request also carries date of birth, weight, gender,
        /// password and FTP, none of which the read shape returns.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public int WeightKg { get; set; }
        public string Gender { get; set; }
        public string Password { get; set; }
        public int FTP { get; set; }
    }

    public class StagesInstructor
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    public class StagesInstructorCreateRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    public class StagesSession
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDateTime { get; set; }
        public int Duration { get; set; }
        public int InstructorId { get; set; }
        public int LocationId { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Nullable here, so a session read back may lack this value. The create request always
        /// sends one, 15 unless the caller changes it.
        /// </summary>
        public int? AvailableToBookBefore { get; set; }
    }

    public class StagesSessionCreateRequest
    {
        /// <summary>
        /// These defaults apply when a caller leaves a property unset. StartDateTime is taken as
        /// UTC when the request object is constructed, not when it is sent.
        /// </summary>
        public string Name { get; set; } = "Default Session";
        public DateTime StartDateTime { get; set; } = DateTime.UtcNow;
        public int Duration { get; set; } = 60;
        public int InstructorId { get; set; }
        public string Type { get; set; } = "Green";
        public int AvailableToBookBefore { get; set; } = 15;
    }

    public class StagesBooking
    {
        public int Id { get; set; }
        public StagesSession Session { get; set; }
        public StagesBike Bike {get;set;}
    }

    public class StagesBike
    {
        public int Id { get; set; }
        public int Number { get; set; }
    }

    public class StagesBookingCreateRequest
    {
        public int UserId { get; set; }
        public int SessionId { get; set; }
        public int BikeId { get; set; }
    }

    /// <summary>
    /// Adds IsPower, Row and Column, which the StagesBike nested in bookings does not have.
    /// </summary>
    public class Bikes
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public bool IsPower { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
    }
}
