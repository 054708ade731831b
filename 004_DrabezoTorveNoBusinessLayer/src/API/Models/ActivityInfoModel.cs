/*
 * Builds the activity payload an API client uses by copying employees, colours, capacity, time
 * window, prices and rooms from the connected user's in-memory activity into an
 * ActivitiesAPIModel. GetActivityModel does all the work, and the constructor only keeps the
 * ConnectedUser whose Employees and Activities collections are read. Employees, description
 * colour, amounts, times and rooms are assigned only when the activity id is found. Otherwise the
 * model holds just ActivityId, with HasMaxAmount set to true.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ActivityInfoModel
    {
        private readonly ConnectedUser _connectUser;

        public ActivityInfoModel(ConnectedUser conn)
        {
            _connectUser = conn;
        }

        /// <summary>
        /// aViewMode picks the room set: 0 asks the activity for rooms of aCalGroupId, and any
        /// other value asks for rooms with group 0. aCalGroupId is used nowhere else.
        /// </summary>
        public ActivitiesAPIModel GetActivityModel(string aActivityId, int aCalGroupId, int aViewMode)
        {
            ActivitiesAPIModel model = new ActivitiesAPIModel();
            var cEmployees = new List<AcitivityEmployeeModel>();
            var cPricesInfo = new List<AcitivityPriceModel>();
            var cRoomsInfo = new List<AcitivityRoomModel>();
            // Starts true and is cleared further down only for single and twin events.
            model.HasMaxAmount = true;
            model.ActivityId = aActivityId;
            // With no activity id, every employee of the connected user is collected, ahead of any
            // of the activity's own employees in the same list.
            if (String.IsNullOrEmpty(aActivityId) && _connectUser.Employees.Count > 0)
            {
                // The list is locked for the whole enumeration, so other code that locks the same
                // list cannot change it mid-loop.
                lock (_connectUser.Employees)
                {
                    foreach (var cEmp in _connectUser.Employees)
                    {
                        cEmployees.Add(new AcitivityEmployeeModel()
                        {
                            Id = cEmp.EmployeeId,
                            Name = cEmp.FullName,
                            HexColor = cEmp.ColorHtml

                        });
                    }
                }
            }
            Activity cActivity = _connectUser.Activities.FindById(aActivityId);
            if (cActivity != null)
            {
                model.Id = cActivity.Id;
                model.Private = cActivity.PrivateItem;
                if (cActivity.Employees.Count > 0)
                {
                    lock (cActivity.Employees)
                    {
                        foreach (Employee cEmp in cActivity.Employees)
                        {
                            // Employees without a colour fall back to white. For an unnamed
                            // colour, Color.Name is its ARGB value in hex, so a zero ARGB reads as
                            // "0".
                            string thecolor = "#ffffff";
                            if (cEmp.Color.Name != "0") thecolor = cEmp.ColorHtml;
                            cEmployees.Add(new AcitivityEmployeeModel()
                            {
                                Id = cEmp.EmployeeId,
                                Name = cEmp.FullName,
                                HexColor = thecolor
                            });
                        }
                    }

                }
                model.Employees = cEmployees;
                // An ARGB value of 0 is treated as no colour and becomes "#fff". Any other value
                // is rebuilt with FromArgb, which is never a named colour, so ToHtml writes it as
                // "#RRGGBB" and drops the alpha.
                int cDescriptionColorValue = cActivity.Color.ToArgb();
                if (cDescriptionColorValue != 0)
                {
                    model.DescriptionColor = ColorTranslator.ToHtml(Color.FromArgb(cDescriptionColorValue));
                }
                else
                {
                    model.DescriptionColor = "#fff";
                }
                if ((cActivity.Type == SetType.SingleEvent) || (cActivity.Type == SetType.TwinEvent))
                {
                    model.HasMaxAmount = false;
                }
                model.MaxAmount = cActivity.Maximum;
                model.MinAmount = cActivity.Minimum;
                if (cActivity.HasfixedStartHour)
                {
                    model.StartTimeHour = cActivity.FixedStartHour;
                    model.StartTimeMinute = cActivity.FixedStartMinute;
                    // The stop time is the start plus the duration in total minutes, split into
                    // hours and minutes: 9:30 plus 90 gives 660, so 11 and 0. Nothing wraps past
                    // midnight, so 23:00 plus 120 gives hour 25.
                    int cMinutes = cActivity.FixedStartHour * 60 + cActivity.FixedStartMinute + cActivity.DurationMinutes;
                    model.StopTimeHour = ((cMinutes - cMinutes % 60) / 60);
                    model.StopTimeMinute = cMinutes - (model.StopTimeHour * 60);
                }
                else
                {
                    // Without a fixed start, the stop fields carry the duration itself: 75 minutes
                    // gives hour 1 and minute 15.
                    model.StopTimeHour = ((cActivity.DurationMinutes - cActivity.DurationMinutes % 60) / 60);
                    model.StopTimeMinute = cActivity.DurationMinutes - (model.StopTimeHour * 60);
                }
                // The active price list takes precedence. The fixed costs are used only when there
                // is no price list and Cost1 is positive.
                if (cActivity.HasPrices)
                {
                    foreach (ActivityPrice cActPrice in cActivity.Prices.ActivePrices)
                    {
                        decimal cCost = Math.Round(cActPrice.Cost, 2);
                        // The rounded cost doubles as the Id, and the description reads
                        // "description: cost".
                        cPricesInfo.Add(new AcitivityPriceModel { Id = cCost.ToString(), Description = $"{cActPrice.Description}: {cCost}" });
                    }
                    model.Prices = cPricesInfo;
                }
                else if (cActivity.HasCosts && cActivity.Cost1 > 0)
                {
                    cPricesInfo.Add(new AcitivityPriceModel { Id = Math.Round(cActivity.Cost1, 2).ToString(), Description = Math.Round(cActivity.Cost1, 2).ToString() });
                    // The costs are chained: Cost2 is checked only when Cost1 is positive, and
                    // Cost3 only when Cost2 is positive, so a zero cuts off the rest.
                    if (cActivity.Cost2 > 0)
                    {
                        cPricesInfo.Add(new AcitivityPriceModel { Id = Math.Round(cActivity.Cost2, 2).ToString(), Description = Math.Round(cActivity.Cost2, 2).ToString() });
                        if (cActivity.Cost3 > 0)
                            cPricesInfo.Add(new AcitivityPriceModel { Id = Math.Round(cActivity.Cost3, 2).ToString(), Description = Math.Round(cActivity.Cost3, 2).ToString() });
                    }
                    model.Prices = cPricesInfo;
                }
                Rooms cRooms;
                if (aViewMode == 0)
                {
                    cRooms = cActivity.Rooms(aCalGroupId);
                }
                else
                {
                    cRooms = cActivity.Rooms(0);
                }
                if (cRooms != null)
                {
                    foreach (Room room in cRooms)
                    {
                        // A null room still yields an entry with Id 0 and an empty description, so
                        // the output has one entry per element of the room collection.
                        if (room == null)
                        {
                            cRoomsInfo.Add(new AcitivityRoomModel()
                            {
                                Id = 0,
                                Description = ""
                            });
                        }
                        else
                        {
                            cRoomsInfo.Add(new AcitivityRoomModel()
                            {
                                Id = room.Id,
                                Description = room.Description
                            });
                        }
                    }
                }
                model.Rooms = cRoomsInfo;
            }
            return model;
        }
    }
}
