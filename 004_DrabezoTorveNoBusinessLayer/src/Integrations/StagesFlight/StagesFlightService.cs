/*
 * Pushes one calendar item's reservations to the StagesFlight booking API as bike bookings,
 * reporting the outcome in a ReturnModel. SyncStagesFlightAsync first validates the item locally
 * and resolves each reservation's bike number. It then authenticates, finds the instructor by
 * email and finds or creates the matching session. Finally it walks the reservations, getting or
 * creating each member as a user and then deleting, keeping or creating that member's booking.
 * Every request goes through the one HttpClient whose default Authorization header
 * AuthenticateAsync sets, so authentication must come before all other calls. The helpers wrap
 * each reply as status, message, data and a success flag instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.Spots;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.StagesFlight
{
	/// <summary>
	/// Each instance owns its own HttpClient, and every endpoint below is a path relative to its
	/// base address.
	/// </summary>
	public class StagesFlightService : BusinessObject
	{
		/// <summary>
		/// AuthenticateAsync sets the bearer token once as a default header here, so every later
		/// request made through this client carries it.
		/// </summary>
		private readonly HttpClient _http;
		private CalendarItem _calendarItem;

		/// <summary>
		/// The connected user is stored on the BusinessObject base, and SpotEngine later reads it
		/// to load the spot assignments.
		/// </summary>
		public StagesFlightService(ConnectedUser aConnectedUser, CalendarItem calendarItem)
		{
			this.ConnectedUser = aConnectedUser;
			this._calendarItem = calendarItem;
			_http = new HttpClient
			{
				BaseAddress = new System.Uri("https://stagesflight.com/locapi/v1/")
			};
		}

		/// <summary>
		/// Validation failures return early with a specific ReturnCode, before any network call is
		/// made. Exceptions thrown after authentication starts are caught, logged and returned as
		/// Error with the exception attached. Success only means the run finished: single
		/// reservations can still fail and are reported in the message.
		/// </summary>
		public async Task<ReturnModel> SyncStagesFlightAsync(CalendarItem calendarItem)
		{
			var retrn = new ReturnModel();
			string result=string.Empty;

			// 1️⃣ Validate calendar item
			if (calendarItem == null)
			{
				retrn.Message = "calendarItem not found.";
				retrn.ReturnCode = ReturnCodes.CalenderItemNotFound;
				return retrn;
			}
			if (!calendarItem.HasEmployee)
			{
				retrn.Message = "Employee is mandatory";
				retrn.ReturnCode = ReturnCodes.EmployeeNotSelected;
				return retrn;
			}
			if (!calendarItem.Employee.HasValidEmail)
			{
				retrn.Message = "Employee email is not valid.";
				retrn.ReturnCode = ReturnCodes.InvalidEmailAddress;
				return retrn;
			}

			// 2️⃣ Check if there is any reservation with a bike number
			var hasBikeReservations = false;
			// Spot assignments are keyed by reservation id and are looked up again in the booking
			// loop, so this call is made only once.
			Dictionary<int, ReservationSpotInfo> lSpots = new SpotEngine(ConnectedUser).GetCalendarItemSpots(calendarItem.Id);
			// This pass only decides whether the item has at least one bike number, cancelled
			// reservations included, and it stops at the first one found.
			foreach (var aReservation in calendarItem.Reservations)
			{
				 // An assigned spot wins when its first number parses as an int, and otherwise
				 // PopupAnswer is parsed. For example, spot ["12"] gives 12. Spot ["A3"] with
				 // PopupAnswer "7" gives 7, and no spot with PopupAnswer "" gives null.
				 int? bikeNumber = lSpots.TryGetValue(aReservation.Id, out var info) && info.Numbers.Count > 0
					&& int.TryParse(info.Numbers[0], out var num)
					? num
					: int.TryParse(aReservation.PopupAnswer, out var parsed) ? parsed : (int?)null;

				if (bikeNumber!.HasValue)
				{
					hasBikeReservations = true;
					break;
				}
			}

			// Without any bike number there is nothing to book, so the sync stops before
			// authenticating.
			if (!hasBikeReservations)
			{
				retrn.Message = "No bike numbers found in the reservations.";
				retrn.ReturnCode = ReturnCodes.Error;
				return retrn;
			}

			try
			{
				// 3️⃣ Authenticate with Stagesflight
				var auth = await this.AuthenticateAsync();
				// A failed login leaves no token on the client, so the run is stopped here instead
				// of sending requests that carry no token.
				if (!auth)
				{
					retrn.Message = "Authentication failed";
					retrn.ReturnCode = ReturnCodes.Error;
					return retrn;
				}

				// 4️⃣ Instructor lookup
				var instructorResp = await GetInstructorsAsync(calendarItem.Employee.EmailAddress);
				// The query is the employee's email, and the first instructor returned is taken as
				// the match.
				var instructor = instructorResp?.Data?.FirstOrDefault();
				if (instructor == null)
				{
					retrn.Message = $"No instructor found with email {calendarItem.Employee.EmailAddress}";
					retrn.ReturnCode = ReturnCodes.EmployeeNotFound;
					return retrn;
				}

				// 5️⃣ Session lookup / creation
				var session = await GetSessionsAsync(calendarItem.StartTime, calendarItem.StopTime)
												  .ContinueWith(t => t.Result?.Data?.FirstOrDefault(s =>
													  s.StartDateTime == calendarItem.StartTime &&
													  string.Equals(s.Name, calendarItem.Description, StringComparison.OrdinalIgnoreCase))
												  ?? t.Result?.Data?.FirstOrDefault(s => s.StartDateTime == calendarItem.StartTime));

				if (session == null)
				{
										int TotalMinutes;
										// The duration is truncated to whole minutes, so 90.5
										// minutes becomes 90. A result of 0 is turned into 60 by
										// CreateSessionAsync.
										TimeSpan dif = calendarItem.StopTime - calendarItem.StartTime;
										TotalMinutes=(int)dif.TotalMinutes;
					var sessionCreateRequest = new StagesSessionCreateRequest
					{
						Name = calendarItem.Description,
						StartDateTime = calendarItem.StartTime,
						Duration = TotalMinutes,
						InstructorId = instructor.Id,
						Type = "Green",
						AvailableToBookBefore = 15
					};
					var created = await CreateSessionAsync(sessionCreateRequest);
					// The helpers return default Data on any failed POST, so a null here means the
					// session could not be created.
					session = created.Data;

					if (session == null)
					{
						InsertLoggingError("Failed to create session on stagesflight", "SyncStagesFlightAsync");
						retrn.Message = "Failed to create session.";
						retrn.ReturnCode = ReturnCodes.Error;
						return retrn;
					}
				}

				// 6️⃣ Get bike list
				List<Bikes> bikes = await GetBikeListAsync();

				// 7️⃣ Booking handling
				int CountBookings = 0;
				if (calendarItem.Reservations != null)
				{
					foreach (var reservation in calendarItem.Reservations)
					{
						// This uses the same resolution as the first pass, and reservations that
						// have no bike number are skipped here.
						int? bikeNumber = lSpots.TryGetValue(reservation.Id, out var info) && info.Numbers.Count > 0
															 && int.TryParse(info.Numbers[0], out var num)
															 ? num
															 : int.TryParse(reservation.PopupAnswer, out var parsed) ? parsed : (int?)null;

						if (!bikeNumber.HasValue)
							continue;

						// 7.1️⃣ Get or create user
						var userResp = await GetUsersAsync(reservation.Member.EmailAddress);
						var user = userResp?.Data?.FirstOrDefault();

						if (user == null)
						{
							var newUser = new StagesUserCreateRequest
							{
								FirstName = reservation.Member.Firstname,
								LastName = reservation.Member.Name,
								Phone = reservation.Member.MobileNumber,
								Email = reservation.Member.EmailAddress,
								DateOfBirth = reservation.Member.BirthDate,
								Gender = reservation.Member.Gender.ToString(),
								WeightKg = 70,
								Password = "<default-user-password>",
								FTP = 250
							}; 
							// If the user cannot be created, only this reservation is skipped and
							// the loop goes on with the others.
							var createdUser = await CreateUserAsync(newUser);
							user = createdUser.Data;
							if (user == null)
							{
								InsertLoggingError($"Failed to create user on stagesflight for {reservation.Member.EmailAddress}", "SyncStagesFlightAsync");
								continue;
							}
						}

						// 7.2️⃣ Check existing booking
						var bookings = await GetUserBookingsAsync(user.Id);
						// A failed bookings fetch returns null, which looks the same as having no
						// booking, so a booking create would then be tried.
						var existingBooking = bookings?.FirstOrDefault(b => b.Session.Id == session.Id);

						// 7.3️⃣ Handle cancelled bookings
						if (reservation.Cancelled && existingBooking != null)
						{
							var deleted = await DeleteBookingAsync(existingBooking.Id);
							if (deleted?.Data == true)
							{
								InsertLoggingInformation(
									$"StagesFlight: Booking deleted for user {reservation.Member.EmailAddress}, BookingID = {existingBooking.Id}",
									"SyncStagesFlightAsync");
							}
							else
							{
								InsertLoggingError(
									$"StagesFlight: Failed to delete booking for user {reservation.Member.EmailAddress}, BookingID = {existingBooking.Id}. " +
									$"API Message: {deleted?.Message}",
									"SyncStagesFlightAsync");
							}

							continue; // skip → don't try CreateBooking again
						}

						// Already booked: count it and skip
						if (existingBooking != null)
						{
							// Bookings that already exist are counted too, so the total is the
							// number already booked plus the number newly created.
							CountBookings++;
							continue;
						}

						// 7.4️⃣ Create booking only if NOT cancelled
						if (reservation.Cancelled)
							continue; // skip if cancelled

						// Bikes are matched by their visible number and are booked by the API's
						// bike id.
						var bike = bikes?.FirstOrDefault(x => x.Number == bikeNumber.Value);
						if (bike == null)
						{
							InsertLoggingError($"Bike not found on the Stagesflight: {bikeNumber.Value}" , "SyncStagesFlightAsync");
							continue;
						}

						var bookingReq = new StagesBookingCreateRequest
						{
							UserId = user.Id,
							SessionId = session.Id,
							BikeId = bike.Id
						};

						var bookingResp = await CreateBookingAsync(bookingReq);
						if (bookingResp.Data != null)
						{
							CountBookings++;
							InsertLoggingInformation($"Booking created successfully! BookingID = {bookingResp.Data.Id}", "SyncStagesFlightAsync");
						}
						else
						{
							// Each failed booking adds one line to the result text, which is
							// appended to the final message.
							result = result + $"Failed booking for {reservation.Member.EmailAddress}: {bookingResp.Message}\n";
							InsertLoggingError(
								$"Booking creation failed for user {reservation.Member.EmailAddress}. API Message: {bookingResp.Message}",
								"SyncStagesFlightAsync");
						}
					}
				}



				// 8️⃣ Return success
				retrn.Message = $"{CountBookings} bookings are sent to Stagesflight";
				// With 3 bookings counted and one failure, the message reads "3 bookings are sent
				// to Stagesflight", then a newline, then "Failed booking for …: …".
				if(!string.IsNullOrEmpty(result))
					retrn.Message = $"{retrn.Message}\n{result}";
				retrn.ReturnCode = ReturnCodes.Success;
				return retrn;
			}
			catch (Exception ex)
			{
				// The full exception text goes to the log, while only the short message is
				// returned to the caller.
				InsertLoggingError($"StagesFlight BOOKING HANDLING Exception: {ex.ToString()}", "SyncStagesFlightAsync");
				retrn.Message = ex.Message;
				retrn.ReturnCode = ReturnCodes.Error;
				retrn.Exception = ex;
				return retrn;
			}
		}

		/// <summary>
		/// The client id and secret come from stored parameters and are posted to auth/{location
		/// id}. The reply body is read as a JSON string and used as the bearer token, and any
		/// failure gives false after logging.
		/// </summary>
		private async Task<bool> AuthenticateAsync()
		{
			try
			{
				var body = new Dictionary<string, string>
				{
					["ClientId"] = GetParameterValue("sync_stages_flight_client_id"),
					["ClientSecret"] = GetParameterValue("sync_stages_flight_secret")
				};

				var resp = await this.PostAsync<string>(
					$"auth/{GetParameterValue("sync_stages_flight_location_id")}",
					body);

				if (!resp.IsSuccessStatusCode)
				{
					InsertLoggingError($"Authentication failed: {resp.Message}", "AuthenticateAsync");
					return false;
				}

				var token = resp.Data;
				_http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

				return true;
			}
			catch (Exception ex)
			{
				InsertLoggingError($"Auth exception: {ex.Message}", "AuthenticateAsync");
				return false;
			}
		}

		// GET /users?query=XXX
		private Task<HttpAPIResponse<List<StagesUser>>> GetUsersAsync(string query)
			=> this.GetAsync<List<StagesUser>>($"users?query={Uri.EscapeDataString(query)}");

		// POST /users
		private Task<HttpAPIResponse<StagesUser>> CreateUserAsync(StagesUserCreateRequest user)
			=> this.PostAsync<StagesUser>("users", user);

		// GET /users/{userId}/bookings
		private async Task<List<StagesBooking>> GetUserBookingsAsync(int userId)
		{
			// This calls the client directly instead of GetAsync, so a non-success status gives
			// null with no log entry.
			try
			{
				var resp = await _http.GetAsync($"users/{userId}/bookings");
				if (!resp.IsSuccessStatusCode)
				{
					return null;
				}
				var json = await resp.Content.ReadAsStringAsync();
				return JsonConvert.DeserializeObject<List<StagesBooking>>(json);
			}
			catch (Exception e)
			{
				InsertLoggingError($"Exception while getting UserBookings: {e.Message}", "GetUserBookingsAsync");
				return null;
			}
		}

		// GET /bikes
		private async Task<List<Bikes>> GetBikeListAsync()
		{
			try
			{
				var resp = await _http.GetAsync($"bikes");
				if (!resp.IsSuccessStatusCode)
				{
					InsertLoggingInformation($"No Bike Found", "GetBikeListAsync");
					return null;
				}
				var json = await resp.Content.ReadAsStringAsync();
				return JsonConvert.DeserializeObject<List<Bikes>>(json);
			}
			catch (Exception e)
			{
				InsertLoggingError($"Exception while getting GetBikeList : {e.Message}", "GetBikeListAsync");
				return null;
			}
		}

		// GET /instructors?query=&skip=0&take=100
		private Task<HttpAPIResponse<List<StagesInstructor>>> GetInstructorsAsync(string query = "", int skip = 0, int take = 100)
			=> this.GetAsync<List<StagesInstructor>>($"instructors?query={Uri.EscapeDataString(query ?? string.Empty)}&skip={skip}&take={take}");

		// POST /instructors
		private Task<HttpAPIResponse<StagesInstructor>> CreateInstructorAsync(StagesInstructorCreateRequest instructor)
			=> this.PostAsync<StagesInstructor>("instructors", instructor);

		// GET /sessions?dateTimeFrom=2023-05-15T00:00:00&dateTimeTo=2023-05-16T00:00:00
		private Task<HttpAPIResponse<List<StagesSession>>> GetSessionsAsync(DateTime from, DateTime to)
		{
			// The format has seconds precision and no offset, so the local clock values are sent
			// exactly as they are stored.
			var fromIso = from.ToString("yyyy-MM-ddTHH:mm:ss");
			var toIso = to.ToString("yyyy-MM-ddTHH:mm:ss");
			return this.GetAsync<List<StagesSession>>($"sessions?dateTimeFrom={fromIso}&dateTimeTo={toIso}");
		}

		// POST /sessions
		private Task<HttpAPIResponse<StagesSession>> CreateSessionAsync(StagesSessionCreateRequest session)
		{
			// Zero or null fields get defaults before posting: Type becomes "Green",
			// AvailableToBookBefore becomes 15 and Duration becomes 60.
			session.Type ??= "Green";
			session.AvailableToBookBefore = session.AvailableToBookBefore == 0 ? 15 : session.AvailableToBookBefore; 
			session.Duration = session.Duration == 0 ? 60 : session.Duration;
			return this.PostAsync<StagesSession>("sessions", session);
		}

		// DELETE /sessions/{id}
		private Task<HttpAPIResponse<bool>> DeleteSessionAsync(int sessionId)
			=> DeleteAsync($"sessions/{sessionId}");

		// POST /bookings
		private Task<HttpAPIResponse<StagesBooking>> CreateBookingAsync(StagesBookingCreateRequest booking)
			=> this.PostAsync<StagesBooking>("bookings", booking);

		// DELETE /bookings/{id}
		private Task<HttpAPIResponse<bool>> DeleteBookingAsync(int bookingId)
			=> DeleteAsync($"bookings/{bookingId}");


		// ---------- Helpers ----------

		private async Task<HttpAPIResponse<T>> GetAsync<T>(string url)
		{
			try
			{
				// The body is read before the status is checked, so on failure the API's error
				// text becomes the Message. Data is then default(T), and a thrown exception is
				// reported as status 500.
				var response = await _http.GetAsync(url);
				var content = await response.Content.ReadAsStringAsync();

				if (!response.IsSuccessStatusCode)
				{
					InsertLoggingError($"Stagesflight : GET {url} failed: {content}", "GetAsync");
					return new HttpAPIResponse<T>(response.StatusCode, content, default(T), false);
				}

				var data = JsonConvert.DeserializeObject<T>(content);
				return new HttpAPIResponse<T>(response.StatusCode, "Success", data, true);
			}
			catch (Exception ex)
			{
				InsertLoggingError($"Stagesflight : GET {url} exception: {ex.Message}", "GetAsync");
				return new HttpAPIResponse<T>(HttpStatusCode.InternalServerError, ex.Message, default(T), false);
			}
		}

		private async Task<HttpAPIResponse<T>> PostAsync<T>(string url, object payload)
		{
			try
			{
				// The payload is serialized with Newtonsoft's default settings, so the property
				// names go out exactly as they are declared on the request types.
				var json = JsonConvert.SerializeObject(payload);
				var content = new StringContent(json, Encoding.UTF8, "application/json");
				var response = await _http.PostAsync(url, content);
				var body = await response.Content.ReadAsStringAsync();

				if (!response.IsSuccessStatusCode)
				{
					InsertLoggingError($"Stagesflight : POST {url} failed: {body}", "PostAsync");
					return new HttpAPIResponse<T>(response.StatusCode, body, default(T), false);
				}

				var data = JsonConvert.DeserializeObject<T>(body);
				return new HttpAPIResponse<T>(response.StatusCode, "Success", data, true);
			}
			catch (Exception ex)
			{
				InsertLoggingError($"Stagesflight : POST {url} exception: {ex.Message}", "PostAsync");
				return new HttpAPIResponse<T>(HttpStatusCode.InternalServerError, ex.Message, default(T), false);
			}

		}

		/// <summary>
		/// Data is true only for a success status, and the response body is used only as the
		/// message when the call fails.
		/// </summary>
		private async Task<HttpAPIResponse<bool>> DeleteAsync(string url)
		{
			try
			{
				var response = await _http.DeleteAsync(url);
				var content = await response.Content.ReadAsStringAsync();

				if (!response.IsSuccessStatusCode)
				{
					InsertLoggingError($"Stagesflight : DELETE {url} failed: {content}", "DeleteAsync");
					return new HttpAPIResponse<bool>(response.StatusCode, content, false, false);
				}

				return new HttpAPIResponse<bool>(response.StatusCode, "Deleted", true, true);
			}
			catch (Exception ex)
			{
				InsertLoggingError($"Stagesflight : DELETE {url} exception: {ex.Message}", "DeleteAsync");
				return new HttpAPIResponse<bool>(HttpStatusCode.InternalServerError, ex.Message, false, false);
			}
		}
	}
}
