using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The club's lead bot: its switches and names per club, the calls to the language model and
    /// the answer to one visitor message (website widget or WhatsApp).
    /// </summary>
    public class LeadBotFactory : BusinessObject
    {
        private const string ApiUrl = "https://api.anthropic.com/v1/messages";
        private const string ApiVersion = "2023-06-01";
        private const string DefaultModel = "claude-haiku-4-5";
        private const int MaxTokens = 1024;
        private static readonly HttpClient mHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private static readonly Regex OptionsTrailer = new Regex(@"\[\[options:?(?<list>.*?)\]\]", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex AnyTrailer = new Regex(@"\[\[[a-z]+:?.*?\]\]", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public LeadBotFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        private string Parameter(string aName, int aOwnerId)
        {
            return (ConnectedUser.Parameters.GetParameterValue(aName, aOwnerId, false) ?? "").Trim();
        }

        /// <summary>The club takes leads from the bot: its own switch plus AllowSales.</summary>
        public bool AllowLeads(int aClubId)
        {
            Club lClub = ConnectedUser.Clubs.FindByClubId(aClubId);
            return lClub != null && lClub.AllowSales && Parameter("leadbot_leads", aClubId) != "0";
        }

        /// <summary>The bot answers on WhatsApp: the chatbot module and the club's WhatsApp switch.</summary>
        public bool AllowWhatsApp(int aClubId)
        {
            Club lClub = ConnectedUser.Clubs.FindByClubId(aClubId);
            return lClub != null && lClub.AllowChatbot && Parameter("leadbot_whatsapp", aClubId) == "1";
        }

        /// <summary>An API key is there to call the model with.</summary>
        public bool IsConfigured(int aOwnerId)
        {
            return GetApiKey(aOwnerId).Length > 0;
        }

        /// <summary>A demo bot answers on the website only, never to real numbers.</summary>
        public bool IsDemo(int aOwnerId)
        {
            return Parameter("leadbot_demo", aOwnerId) == "1";
        }

        public string GetApiKey(int aOwnerId)
        {
            string lKey = Parameter("leadbot_api_key", aOwnerId);
            return lKey.Length > 0 ? lKey : (ServerSecrets.Get(ServerSecret.AnthropicAssistant) ?? "");
        }

        public string GetModel(int aOwnerId)
        {
            string lModel = Parameter("leadbot_model", aOwnerId);
            return lModel.Length > 0 ? lModel : DefaultModel;
        }

        public string GetBotName(int aOwnerId)
        {
            return Parameter("leadbot_name", aOwnerId);
        }

        /// <summary>The name the bot speaks for: the parameter, else the club's name.</summary>
        public string GetDisplayClubName(int aOwnerId, Club aClub = null)
        {
            string lName = Parameter("leadbot_club_name", aOwnerId);
            if (lName.Length > 0)
                return lName;
            Club lClub = aClub ?? ConnectedUser.Clubs.FindByClubId(aOwnerId);
            return lClub?.Description ?? "";
        }

        /// <summary>The calendar where the bot plans appointments; null when none is set.</summary>
        public Calendar ResolveCalendar(int aOwnerId)
        {
            int lCalId = ConnectedUser.Parameters.GetParameterValueNumeric("leadbot_calendar_id", aOwnerId);
            if (lCalId <= 0)
                return null;
            return ConnectedUser.SalesCalendarFactory.GetCalendars(aOwnerId).FirstOrDefault(c => c.Id == lCalId);
        }

        /// <summary>
        /// The appointment types: the steps named in leadbot_appointment_steps ("id" or "id:minutes",
        /// separated by ";"), each with its description as label.
        /// </summary>
        public List<LeadBotAppointmentType> GetAppointmentTypes(int aOwnerId)
        {
            List<LeadBotAppointmentType> lTypes = new List<LeadBotAppointmentType>();
            foreach (string lPart in Parameter("leadbot_appointment_steps", aOwnerId).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lFields = lPart.Split(':');
                if (!int.TryParse(lFields[0].Trim(), out int lStepId))
                    continue;
                Step lStep = ConnectedUser.Steps.FindById(lStepId);
                if (lStep == null)
                    continue;
                LeadBotAppointmentType lType = new LeadBotAppointmentType { StepId = lStepId, Label = lStep.Description ?? "" };
                if (lFields.Length > 1 && int.TryParse(lFields[1].Trim(), out int lMinutes) && lMinutes > 0)
                    lType.Duration = lMinutes;
                lTypes.Add(lType);
            }
            return lTypes;
        }

        /// <summary>The sales step an appointment of this type is planned on.</summary>
        public Step ResolvePlanningStep(LeadBotAppointmentType aType)
        {
            if (aType == null || aType.StepId <= 0)
                return null;
            return ConnectedUser.Steps.FindById(aType.StepId);
        }

        /// <summary>
        /// A trial lesson booked for a lead is planned on the sale as the club's trial step
        /// (leadbot_trial_step_id), so the sales team follows it up.
        /// </summary>
        public void PlanTrialLessonSteps(Sale aSale, int aOwnerId)
        {
            if (aSale == null)
                return;
            int lStepId = ConnectedUser.Parameters.GetParameterValueNumeric("leadbot_trial_step_id", aOwnerId);
            Step lStep = lStepId > 0 ? ConnectedUser.Steps.FindById(lStepId) : null;
            if (lStep == null)
                return;
            aSale.InsertStep(lStep, null, "Chatbot", ConnectedUser.Now);
        }

        /// <summary>The body of one Messages API call.</summary>
        public string BuildRequest(string aModel, string aSystem, JArray aTools, JArray aMessages)
        {
            JObject lBody = new JObject
            {
                ["model"] = aModel,
                ["max_tokens"] = MaxTokens,
                ["system"] = aSystem ?? "",
                ["messages"] = aMessages ?? new JArray()
            };
            if (aTools != null && aTools.Count > 0)
                lBody["tools"] = aTools;
            return lBody.ToString(Formatting.None);
        }

        /// <summary>Posts the body; the raw JSON answer, or an exception on an HTTP error.</summary>
        public async Task<string> SendAsync(string aApiKey, string aBody)
        {
            using HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Post, ApiUrl);
            lRequest.Headers.TryAddWithoutValidation("x-api-key", aApiKey);
            lRequest.Headers.TryAddWithoutValidation("anthropic-version", ApiVersion);
            lRequest.Content = new StringContent(aBody, Encoding.UTF8, "application/json");
            using HttpResponseMessage lResponse = await mHttp.SendAsync(lRequest);
            string lText = await lResponse.Content.ReadAsStringAsync();
            if (!lResponse.IsSuccessStatusCode)
                throw new HttpRequestException((int)lResponse.StatusCode + " " + lText);
            return lText;
        }

        /// <summary>
        /// Takes the [[options: a | b]] trailer off the reply and returns its suggestions; any other
        /// [[...]] trailer is removed as well.
        /// </summary>
        public static List<string> ExtractSuggestions(ref string aReply)
        {
            List<string> lSuggestions = new List<string>();
            if (string.IsNullOrEmpty(aReply))
                return lSuggestions;
            foreach (Match lMatch in OptionsTrailer.Matches(aReply))
            {
                lSuggestions.AddRange(lMatch.Groups["list"].Value.Split('|').Select(s => s.Trim()).Where(s => s.Length > 0));
            }
            aReply = AnyTrailer.Replace(aReply, "").Trim();
            return lSuggestions;
        }

        /// <summary>
        /// Answers one visitor message. The conversation continues aPreviousId when it is stored,
        /// and is saved under aConversationId.
        /// </summary>
        public async Task<LeadBotResult> HandleMessageAsync(int aOwnerId, string aPreviousId, string aText, bool aPreview, string aConversationId)
        {
            LeadBotResult lResult = new LeadBotResult { ConversationId = aConversationId ?? "" };
            string lApiKey = GetApiKey(aOwnerId);
            if (lApiKey.Length == 0)
            {
                lResult.Error = "No API key";
                return lResult;
            }

            AssistantConversationStore lStore = new AssistantConversationStore(ConnectedUser);
            AssistantConversation lConversation = null;
            if (!string.IsNullOrEmpty(aPreviousId))
                lConversation = lStore.Load(aPreviousId, 0);
            lConversation ??= new AssistantConversation { Id = aConversationId ?? "", EmployeeId = 0, ClubId = aOwnerId };
            lConversation.Messages.Add(new JObject { ["role"] = "user", ["content"] = aText ?? "" });

            Club lClub = ConnectedUser.Clubs.FindByClubId(aOwnerId);
            string lClubName = GetDisplayClubName(aOwnerId, lClub);
            StringBuilder lSystem = new StringBuilder();
            lSystem.Append("You are the assistant of \"" + lClubName + "\", a sports/wellness club, answering a visitor of the club. ");
            string lBotName = GetBotName(aOwnerId);
            if (lBotName.Length > 0)
                lSystem.Append("Your name is \"" + lBotName + "\". ");
            lSystem.Append("Answer briefly in the visitor's language, only from the club information below. ");
            lSystem.Append("You may end with [[options: choice 1 | choice 2]] to offer short replies.\n\n");
            if (lClub != null)
                lSystem.Append(LeadBotClubFacts.OpeningHoursBlock(ConnectedUser, lClub)).Append("\n");
            lSystem.Append(new LeadBotQAStore(ConnectedUser).BuildPromptSection(aOwnerId)).Append("\n");
            lSystem.Append(Parameter("leadbot_instructions", aOwnerId));

            string lModel = GetModel(aOwnerId);
            string lRaw;
            try
            {
                lRaw = await SendAsync(lApiKey, BuildRequest(lModel, lSystem.ToString(), null, lConversation.Messages));
            }
            catch (Exception lEx)
            {
                lResult.Error = "API call failed: " + lEx.Message;
                return lResult;
            }

            JArray lContent = null;
            try { lContent = JObject.Parse(lRaw)["content"] as JArray; }
            catch { lContent = null; }
            if (lContent == null)
            {
                lResult.Error = "Unexpected API response";
                return lResult;
            }
            lConversation.Messages.Add(new JObject { ["role"] = "assistant", ["content"] = lContent });
            LeadBotUsageTotals lUsage = new LeadBotUsageTotals();
            lUsage.Add(JObject.Parse(lRaw)["usage"] as JObject);
            lConversation.CostUsd += lUsage.CostUsd(lModel);

            string lReply = string.Concat(lContent.OfType<JObject>().Where(b => (string)b["type"] == "text").Select(b => (string)b["text"])).Trim();
            lResult.Suggestions = ExtractSuggestions(ref lReply);
            lResult.Reply = lReply;

            if (!aPreview)
            {
                try
                {
                    lResult.ConversationId = lStore.Save(lConversation);
                    new LeadBotUsageStore(ConnectedUser).Record(lResult.ConversationId, aOwnerId, lModel, lUsage);
                }
                catch (Exception lEx) { ConnectedUser.InsertLoggingError("LeadBot conversation not saved: " + lEx.Message, "LeadBotFactory.HandleMessageAsync"); }
            }
            return lResult;
        }
    }
}
