/*
 * Keeps one employee's settings rows, keyed by employee id and setting type, in a cached table,
 * and layers typed JSON values on top: planner view preferences per calendar group, release-note
 * "seen" markers, and onboarding progress. Reads go through FindByType on the cached table, so
 * they reflect the last Refresh. Writes either upsert through AddSetting or update a freshly
 * loaded row, and every write ends in Refresh, which reloads the table and rebuilds Items under
 * the inherited Lock. Planner read-modify-write sequences are serialized by one static lock.
 * Onboarding enums are stored as string codes through paired conversion helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Items mirrors the non-deleted rows of _data. Items, Lock, ConnectedUser and Now are inherited
/// from the base class.
/// </summary>
public class EmployeeSettings : BaseEnumerable<EmployeeSetting>
{
    /// <summary>
    /// Replaced as a whole on every Refresh. UpdateOrAddPlannerSetting writes through its own
    /// freshly loaded table, not this one.
    /// </summary>
    private DLEmployee.STEMPSETTINGSDataTable _data;
    private readonly int _empId;

    /// <summary>
    /// Exposes the live cached table, so callers see the rows as of the most recent Refresh, not
    /// the current database state.
    /// </summary>
    public DLEmployee.STEMPSETTINGSDataTable GetData => _data;

    /// <summary>
    /// Loads the settings immediately, so each construction costs one database query and the
    /// instance is usable at once.
    /// </summary>
    public EmployeeSettings(ConnectedUser aConnectedUser, int aEmpId) : base(aConnectedUser)
    {
        _empId = aEmpId;
        Refresh();
    }

    /// <summary>
    /// Takes the setting type as a raw int and checks only the cached table, not the database.
    /// </summary>
    public bool Contains(int aId)
    {
        var rv = _data.FindByemp_idsetting_type(_empId, aId);
        return rv != null;
    }

    /// <summary>
    /// Builds a new EmployeeSetting wrapper around the cached row on every call. Returns null when
    /// the last Refresh found no row for this employee and type.
    /// </summary>
    public EmployeeSetting? FindByType(EmployeeSettingsType aType) 
    {
        var rv = _data.FindByemp_idsetting_type(_empId, (int)aType);
        if (rv != null) return new EmployeeSetting(ConnectedUser, rv);
        return null;
    }

    /// <summary>
    /// The query runs outside the lock. Only the rebuild of Items is guarded, so readers of Items
    /// never see a half-filled list. Rows marked Deleted are skipped so Items holds only live
    /// settings.
    /// </summary>
    public void Refresh()
    {
        using var adapter = TableAdapters.Create<DLEmployeeTableAdapters.STEMPSETTINGSTableAdapter>();
        _data = adapter.GetDataByEmpId(_empId);
        lock (Lock)
        {
            Items.Clear();
            foreach (DLEmployee.STEMPSETTINGSRow row in _data.Rows)
            {
                if (row.RowState != DataRowState.Deleted) Items.Add(new EmployeeSetting(ConnectedUser, row));
            }
        }
    }
        
    /// <summary>
    /// Deletes by key directly in the database, without checking how many rows were affected, then
    /// reloads the cache.
    /// </summary>
    public void DeleteSetting(EmployeeSettingsType aTypeId)
    {
        using var adapter = TableAdapters.Create<DLEmployeeTableAdapters.STEMPSETTINGSTableAdapter>();
        adapter.Delete(_empId, (int)aTypeId);
        Refresh();
    }
        
    /// <summary>
    /// Upsert: an update is tried first. If it touches no row, an insert follows. If the insert
    /// fails with SQL Server duplicate-key errors 2627 or 2601, another writer created the row in
    /// between, so the update is repeated instead. Any other SqlException propagates. Refresh runs
    /// only after a successful write.
    /// </summary>
    public void AddSetting(EmployeeSettingsType aTypeId, string aSetting, string aCreatedBy)
    {
        using var adapter = TableAdapters.Create<DLEmployeeTableAdapters.STEMPSETTINGSTableAdapter>();
                
        // Captured once so the first update, the insert and the fallback update all write the same
        // timestamp.
        var now = Now;
                
        var updated = adapter.Update(_empId, (int)aTypeId, aSetting, false, true, now, aCreatedBy, _empId, (int)aTypeId);
        if (updated == 0)
        {
            try
            {
                adapter.Insert(_empId, (int)aTypeId, aSetting, false, true, now, aCreatedBy);
            }
            catch (SqlException se) when (se.Number == 2627 || se.Number == 2601)
            {
                adapter.Update(_empId, (int)aTypeId, aSetting, false, true, now, aCreatedBy, _empId, (int)aTypeId);
            }
        }

        Refresh();
    }

    /// <summary>
    /// Static, so every instance in the process shares it. Because C# locks are re-entrant on the
    /// same thread, UpdatePlannerCurrentView and UpgradeLegacyResourceView can call
    /// UpdateOrAddPlannerSetting while already holding it.
    /// </summary>
    private static readonly object PlannerSettingsLock = new();
        
    /// <summary>
    /// The PlannerSettings value is a JSON list with one entry per calendar group. The match comes
    /// from a freshly deserialized list, so editing it changes nothing until it is passed to
    /// UpdateOrAddPlannerSetting. Returns null when there is no row, when the JSON is unreadable,
    /// or when no entry has this group id.
    /// </summary>
    public PlannerUISettings? GetPlannerSettingEntityById(int calGroupId)
    {
        var settingMeta = FindByType(EmployeeSettingsType.PlannerSettings);
        if (settingMeta == null) return null;
        List<PlannerUISettings>? entity = null;
        try
        {
            // A plain legacy string makes the deserializer throw. That is swallowed, so entity
            // stays null and the method returns null.
            entity = JsonConvert.DeserializeObject<List<PlannerUISettings>>(settingMeta.Value);
        }
        catch
        {
            // ignore - legacy string
        }
        return entity?.FirstOrDefault(x => x.CalendarGroupId == calGroupId);
    }

    /// <summary>
    /// The row is read straight from the database inside the lock rather than from _data, so the
    /// merge starts from the stored value and not from a possibly stale cache. The method returns
    /// true on every path that completes.
    /// </summary>
    public bool UpdateOrAddPlannerSetting(PlannerUISettings model, string createdBy)
    {
        lock (PlannerSettingsLock)
        {
            using var adapter = TableAdapters.Create<DLEmployeeTableAdapters.STEMPSETTINGSTableAdapter>();
            var settingRow = adapter.GetDataByEmpId(_empId).FindByemp_idsetting_type(_empId, (int)EmployeeSettingsType.PlannerSettings);
            // With no row yet, the stored value becomes a one-element list holding the model as
            // given.
            if (settingRow is null)
            {
                // Create new
                adapter.Insert(_empId, (int)EmployeeSettingsType.PlannerSettings,
                    JsonConvert.SerializeObject(new List<PlannerUISettings>{model}), false, true, Now, createdBy);
                Refresh();
                return true;
            }

            // update
            List<PlannerUISettings>? entity = null;
            try
            {
                entity = JsonConvert.DeserializeObject<List<PlannerUISettings>>(settingRow.setting);
            }
            catch
            {
                // ignore - legacy string
            }

            // A legacy or unparsable value is replaced by an empty list, so the old string is
            // overwritten on save.
            entity ??= new List<PlannerUISettings>();
            var existing = entity.FirstOrDefault(x => x.CalendarGroupId == model.CalendarGroupId);
            if (existing == null)
            {
                entity.Add(model);
            }
            else
            {
                // CurrentView and Density are copied even when null. Every other field is copied
                // only when the model supplies a value. For example, if model.ShowMemo is null and
                // the stored value is true, it stays true, so partial models keep the stored
                // flags.
                existing.CurrentView = model.CurrentView;
                existing.Density = model.Density;
                existing.ShowTrainerName = model.ShowTrainerName ?? existing.ShowTrainerName;
                existing.ShowParticipantName = model.ShowParticipantName ?? existing.ShowParticipantName;
                existing.ShowTime = model.ShowTime ?? existing.ShowTime;
                existing.ShowActivityName = model.ShowActivityName ?? existing.ShowActivityName;
                existing.ShowMaxAvailable = model.ShowMaxAvailable ?? existing.ShowMaxAvailable;
                existing.ShowMemo = model.ShowMemo ?? existing.ShowMemo;
                existing.ShowStaffSchedule = model.ShowStaffSchedule ?? existing.ShowStaffSchedule;
                existing.ShowLeads = model.ShowLeads ?? existing.ShowLeads;
                existing.ShowResources = model.ShowResources ?? existing.ShowResources;
                existing.HiddenCalendars = model.HiddenCalendars ?? existing.HiddenCalendars;
                existing.ShowCalendarName = model.ShowCalendarName ?? existing.ShowCalendarName;
                existing.LastCalendarId = model.LastCalendarId ?? existing.LastCalendarId;   
            }

            // The loaded row is changed in place and written back with adapter.Update(row).
            // Refresh then brings the cache in line with the new JSON.
            settingRow.setting = JsonConvert.SerializeObject(entity);
            adapter.Update(settingRow);
            Refresh();
            return true;
        }
    }

    /// <summary>
    /// Refresh runs first, inside the lock, so the lookup sees the latest stored entry. A found
    /// entry carries all of its stored fields, so the merge changes only CurrentView. A new entry
    /// has only the group id and view, and its flags stay null.
    /// </summary>
    public void UpdatePlannerCurrentView(int aCalGroupId, string aView, string aCreatedBy)
    {
        lock (PlannerSettingsLock)
        {
            Refresh();
            // here aCalGroupId could be Integer.MIN_Value for all calendars cases upto -1000000
            var setting = GetPlannerSettingEntityById(aCalGroupId);
            if (setting == null)
            {
                setting = new PlannerUISettings();
                setting.CalendarGroupId = aCalGroupId;
            }
            setting.CurrentView = aView;
            UpdateOrAddPlannerSetting(setting, aCreatedBy);
        }
    }

    public const string LegacyResourceView = "resourceWeek";

    /// <summary>
    /// Double-checked: the first test uses the cache without locking, so the common case, no entry
    /// or an already-upgraded view, returns early. Inside the lock the data is reloaded and tested
    /// again before writing. The upgrade sets "timeGridDay" when aShowsOneDay is true and
    /// "timeGridWeek" otherwise, and it turns ShowResources on. The returned entry is the upgraded,
    /// unchanged or null one.
    /// </summary>
    public PlannerUISettings? UpgradeLegacyResourceView(int aCalGroupId, bool aShowsOneDay, string aCreatedBy)
    {
        var existing = GetPlannerSettingEntityById(aCalGroupId);
        if (existing == null || existing.CurrentView != LegacyResourceView) return existing;

        lock (PlannerSettingsLock)
        {
            // Re-check inside the lock in case a concurrent caller already upgraded it.
            Refresh();
            existing = GetPlannerSettingEntityById(aCalGroupId);
            if (existing == null || existing.CurrentView != LegacyResourceView) return existing;

            existing.CurrentView = aShowsOneDay ? "timeGridDay" : "timeGridWeek";
            existing.ShowResources = true;
            UpdateOrAddPlannerSetting(existing, aCreatedBy);
            return existing;
        }
    }
    
    /// <summary>
    /// One element of the stored planner list. A null flag means "not set" and is preserved by the
    /// merge in UpdateOrAddPlannerSetting.
    /// </summary>
    public class PlannerUISettings
    {
        /// <summary>
        /// here calendar group id could be Int32.MinValue for
        /// all calendars cases upto -1000000;
        /// </summary>
        public static int AllCalendarsKey(int aClubId) => -Math.Max(aClubId, 1) - 1_000_000;
        /// <summary>
        /// The match key within the list. AllCalendarsKey clamps the club id to at least 1 before
        /// negating: club 5 gives -1_000_005, and club 0 or a negative id gives -1_000_001.
        /// </summary>
        public int CalendarGroupId { get; set; }
        public string Density { get; set; }
        public string CurrentView { get; set; }
        public bool? ShowTime { get; set; }
        public bool? ShowParticipantName { get; set; }
        public bool? ShowTrainerName { get; set; }
        public bool? ShowActivityName { get; set; }
        public bool? ShowMaxAvailable { get; set; }
        public bool? ShowMemo { get; set; }
        public bool? ShowStaffSchedule { get; set; }
        public bool? ShowLeads { get; set; }
        public bool? ShowResources { get; set; }
        /// <summary>
        /// A plain string, merged like the flags: a null value keeps the stored string.
        /// </summary>
        public string HiddenCalendars { get; set; }
        public bool? ShowCalendarName { get; set; }
        public int? LastCalendarId { get; set; }
    }
    
    //release notes
    //We store both the mobile app and the desktop app last-seen keys in the
    //JSON, so a brand-new desktop client (which only knows the mobile keys on
    //the server) can read and extend this blob without wiping each other.
    public class ReleaseNotesSeenDTO
    {
        /// <summary>
        /// Mobile track marker. It only moves upward through MarkReleaseNoteSeen, or through
        /// MarkDesktopReleaseNoteSeen for desktop-group notes.
        /// </summary>
        public int LastSeenKey { get; set; }
        /// <summary>
        /// Desktop track marker, raised only through Math.Max in MarkDesktopReleaseNoteSeen.
        /// </summary>
        public int DesktopLastSeenKey { get; set; }
        public DateTime? LastSeenOn { get; set; }
        /// <summary>
        /// Set only by StartReleaseNoteTracking. The Mark methods read the DTO, change other fields
        /// and re-serialize it, so the value survives their writes.
        /// </summary>
        public DateTime? TrackingSince { get; set; }
    }

    //Highest mobile-app release-announcement key the user has seen (0 = new
    //user, meaning they saw no message). The announcement stream only moves
    //forward so user markers stay monotonic.
    public int GetLastSeenReleaseNoteKey()
    {
        var dto = ReadReleaseNotesSeen();
        // Also returns 0 when the stored JSON is missing or unreadable, because
        // ReadReleaseNotesSeen returns null in those cases.
        return dto?.LastSeenKey ?? 0;
    }

    //Highest desktop-app release-announcement key the user has seen. Tracked
    //independently of the mobile track, but it only exists from the moment a
    //user first opens the desktop app.
    public int GetLastSeenDesktopReleaseNoteKey()
    {
        var dto = ReadReleaseNotesSeen();
        return dto?.DesktopLastSeenKey ?? 0;
    }

    /// <summary>
    /// Missing row, blank value, the literal "null" (what SerializeObject writes for a null object)
    /// and malformed JSON all yield null, so callers treat each of them as a user with no markers.
    /// </summary>
    private ReleaseNotesSeenDTO? ReadReleaseNotesSeen()
    {
        var setting = FindByType(EmployeeSettingsType.ReleaseNotes);
        if (setting == null || string.IsNullOrWhiteSpace(setting.Value) || setting.Value == "null") return null;
        try { return JsonConvert.DeserializeObject<ReleaseNotesSeenDTO>(setting.Value); }
        catch { return null; }
    }

    //Records the latest seen mobile-app announcement and reports whether this
    //was something new.
    public bool MarkReleaseNoteSeen(int aKey, string aCreatedBy)
    {
        // When nothing is readable, a fresh DTO is used. Saving it overwrites any malformed value
        // and leaves TrackingSince null.
        var dto = ReadReleaseNotesSeen() ?? new ReleaseNotesSeenDTO();

        //announcement stream is monotonic -- only advance forward
        if (aKey <= dto.LastSeenKey) return false;
        dto.LastSeenKey = aKey;
        dto.LastSeenOn = ConnectedUser.Now;

        // AddSetting upserts and refreshes, so the next read in this instance sees the new marker.
        AddSetting(EmployeeSettingsType.ReleaseNotes, JsonConvert.SerializeObject(dto), aCreatedBy);
        return true;
    }

    //Records the latest seen desktop-app announcement. Desktop keys are tagged
    //with GroupId 2; those are allowed to extend LastSeenKey as well (the very
    //first time a user opens the desktop app, capping at LastSeenKey would
    //hide every desktop-only announcement created while they were already on
    //app version).
    public bool MarkDesktopReleaseNoteSeen(ReleaseAnnouncement aNote, string aCreatedBy)
    {
        // A null note is treated as nothing new.
        if (aNote == null) return false;

        var dto = ReadReleaseNotesSeen() ?? new ReleaseNotesSeenDTO();

        //ignore anything already at-or-below the desktop track
        var isDesktopGroup = aNote.GroupId == 2;
        // Example with LastSeenKey 10 and DesktopLastSeenKey 7. A group-2 note with key 9 does not
        // extend (9 ≤ 10) but passes (9 > 7): desktop becomes 9. A group-2 note with key 12 sets
        // both markers to 12. A group-1 note with key 5 returns false.
        var extendsMobileTrack = isDesktopGroup && aNote.Key > dto.LastSeenKey;
        if (aNote.Key <= dto.DesktopLastSeenKey && !extendsMobileTrack) return false;

        // Max is needed because a desktop-group note can pass the check through the mobile track
        // while sitting below the desktop marker. With LastSeenKey 5 and DesktopLastSeenKey 8, a
        // group-2 note with key 6 raises LastSeenKey to 6 and keeps the desktop marker at 8.
        dto.DesktopLastSeenKey = Math.Max(dto.DesktopLastSeenKey, aNote.Key);

        if (extendsMobileTrack)
        {
            dto.LastSeenKey = aNote.Key;
        }
        dto.LastSeenOn = ConnectedUser.Now;

        AddSetting(EmployeeSettingsType.ReleaseNotes, JsonConvert.SerializeObject(dto), aCreatedBy);
        return true;
    }

    //First time we noticed the user has no release-notes marker (the moment
    //they installed/upgraded to the build that introduces this tracking).
    //Anything published after this date is considered new-to-them; anything
    //published before is considered already-seen-by-them (otherwise every
    //existing user would immediately see a backlog of months-old notes).
    public DateTime? GetReleaseNoteTrackingSince()
    {
        // Null when there is no readable marker, or when the marker was created by a Mark method
        // before tracking started.
        var dto = ReadReleaseNotesSeen();
        return dto?.TrackingSince;
    }

    /// <summary>
    /// Any existing ReleaseNotes row, even a blank or malformed one, counts as already tracking.
    /// The check uses the cached table, so it depends on the last Refresh.
    /// </summary>
    public void StartReleaseNoteTracking(string aCreatedBy)
    {
        var setting = FindByType(EmployeeSettingsType.ReleaseNotes);
        if (setting != null) return;    //already tracking, dont reset it

        var dto = new ReleaseNotesSeenDTO
        {
            LastSeenKey = 0,
            TrackingSince = ConnectedUser.Now,
        };
        AddSetting(EmployeeSettingsType.ReleaseNotes, JsonConvert.SerializeObject(dto), aCreatedBy);
    }
    
    //onboarding
    public bool MarkDoneOnbaordingItems(OnboardingStepEnum stepId, OnboardingTaskEnum taskId, string createdBy)
    {
        var progressOfOnboarding = GetOnboardingProgress();
        if(progressOfOnboarding?.DontShowAgain == true) return true;
        if(progressOfOnboarding?.IsTaskCompleted(stepId, taskId) ?? false) return true; 
        
        var setting = FindByType(EmployeeSettingsType.Onboarding);
        // When no progress exists yet, a fresh blob is built with the task completed. The step is
        // marked completed as well when this task is the only task listed for it.
        if (setting == null || string.IsNullOrWhiteSpace(setting.Value) || setting.Value == "null")
        {
            // Example: Memberships lists only CreateMembership, so completing that task completes
            // the step. CompanyInfo lists three tasks, so completing AddCompanyInfo leaves it
            // in_progress.
            var stepDone = GetTaskIdsForStep(stepId).All(t => t == taskId);
            var newOnboardingJson = JsonConvert.SerializeObject(new OnboardingSetupDTO
            {
                Status = GetStatus(OnboardingStatusEnum.InProgress),
                StartedAt = this.ConnectedUser.Now,
                DontShowAgain = false,
                CompletedAt = null,
                CurrentStepId = stepId,
                Steps = new List<OnboardingStepDTO>
                {
                    new() {
                        StepId = stepId,
                        Status = GetStatus(stepDone ? OnboardingStatusEnum.Completed : OnboardingStatusEnum.InProgress),
                        CompletedAt = stepDone ? (DateTime?)this.ConnectedUser.Now : null,
                        Tasks = new List<OnboardingStepTaskDTO>
                        {
                            new()
                            {
                                TaskId = taskId,
                                Status = GetStatus(OnboardingStatusEnum.Completed),
                                CompletedAt = this.ConnectedUser.Now
                            }
                        }
                    }
                }
            });

            AddSetting(EmployeeSettingsType.Onboarding, newOnboardingJson, createdBy);
            return true;
        }

        // The step being acted on becomes the current step, even when it was already completed.
        var onboardingSetup = JsonConvert.DeserializeObject<OnboardingSetupDTO>(setting.Value);
        
        onboardingSetup.CurrentStepId = stepId;
        
        var step = onboardingSetup.Steps?.FirstOrDefault(x => x.StepId == stepId);
        // A step not yet present is added as in_progress with an empty task list, so the task
        // below can be appended to it.
        if (step == null)
        {
            step = new OnboardingStepDTO
            {
                StepId = stepId,
                Status = GetStatus(OnboardingStatusEnum.InProgress),
                Tasks = new()
            };
            onboardingSetup.Steps.Add(step);
        }

        var task = step.Tasks?.FirstOrDefault(x => x.TaskId == taskId);
        if (task == null)
        {
            step.Tasks.Add(new OnboardingStepTaskDTO
            {
                TaskId = taskId,
                Status = GetStatus(OnboardingStatusEnum.Completed),
                CompletedAt = this.ConnectedUser.Now
            });
        }
        else
        {
            task.Status = GetStatus(OnboardingStatusEnum.Completed);
            task.CompletedAt = this.ConnectedUser.Now;
        }

        // A step completes only when every task listed for it by GetTaskIdsForStep has a completed
        // entry. Extra recorded tasks do not matter, and a completed step is never set back.
        var allTasksForStep = GetTaskIdsForStep(stepId);
        if (allTasksForStep.All(t => step.Tasks.Any(st => st.TaskId == t && st.Status == GetStatus(OnboardingStatusEnum.Completed))))
        {
            step.Status = GetStatus(OnboardingStatusEnum.Completed);
            step.CompletedAt = this.ConnectedUser.Now;
        }

        // The whole onboarding completes only when each of the six defined steps has a completed
        // entry. CompletedAt is rewritten on every later call that still finds everything
        // complete.
        var allSteps = Enum.GetValues(typeof(OnboardingStepEnum)).Cast<OnboardingStepEnum>();
        if (allSteps.All(s => onboardingSetup.Steps.Any(ms => ms.StepId == s && ms.Status == GetStatus(OnboardingStatusEnum.Completed))))
        {
            onboardingSetup.Status = GetStatus(OnboardingStatusEnum.Completed);
            onboardingSetup.CompletedAt = this.ConnectedUser.Now;
        }

        var onboardingJson = JsonConvert.SerializeObject(onboardingSetup);
        AddSetting(EmployeeSettingsType.Onboarding, onboardingJson, createdBy);
        
        return true;
    }

    /// <summary>
    /// This mapping decides step completion. Changing a list changes the outcome for stored
    /// progress the next time a task in that step is marked. Values outside the enum get an empty
    /// list.
    /// </summary>
    private static IEnumerable<OnboardingTaskEnum> GetTaskIdsForStep(OnboardingStepEnum step)
    {
        return step switch
        {
            OnboardingStepEnum.CompanyInfo   => [
                OnboardingTaskEnum.AddCompanyInfo, 
                OnboardingTaskEnum.AddFinancialInfo, 
                OnboardingTaskEnum.SetOppeningHours
            ],
            OnboardingStepEnum.Appearance    => [
                OnboardingTaskEnum.SetThemeColor,
                OnboardingTaskEnum.UploadClubLogo
            ],
            OnboardingStepEnum.Memberships   => [OnboardingTaskEnum.CreateMembership],
            OnboardingStepEnum.Employees     => [
                OnboardingTaskEnum.CreateAuthorisationRoles, 
                OnboardingTaskEnum.AddEmployees,
            ],
            OnboardingStepEnum.Planning      => [
                OnboardingTaskEnum.CreateLocations, 
                OnboardingTaskEnum.CreateActivities, 
                OnboardingTaskEnum.CreateCalendar
            ],
            OnboardingStepEnum.Members       => [
                OnboardingTaskEnum.ImportOrCreateMembers, 
                OnboardingTaskEnum.ActivateWebshopViaMollie, 
                OnboardingTaskEnum.SendWelcomeEmail
            ],
            _ => []
        };
    }
    
    /// <summary>
    /// Null when there is no row or the value is blank. The literal "null" also deserializes to
    /// null. Exceptions from the deserializer, such as an unknown task code, propagate to the
    /// caller.
    /// </summary>
    public OnboardingSetupDTO GetOnboardingProgress()
    {
        var setting = FindByType(EmployeeSettingsType.Onboarding);
        if (setting == null || string.IsNullOrWhiteSpace(setting.Value))
            return null;
        return JsonConvert.DeserializeObject<OnboardingSetupDTO>(setting.Value);
    }

    /// <summary>
    /// Does not create a blob when none exists. It returns the stored DTO unchanged, without
    /// writing, when the user opted out or the step is already current.
    /// </summary>
    public OnboardingSetupDTO? SetCurrentStep(OnboardingStepEnum stepId, string createdBy)
    {
        var setting = FindByType(EmployeeSettingsType.Onboarding);

        if (setting == null || string.IsNullOrWhiteSpace(setting.Value) || setting.Value == "null")
            return null;
        
        var onboardingSetup = JsonConvert.DeserializeObject<OnboardingSetupDTO>(setting.Value);
        
        if (onboardingSetup == null || onboardingSetup.DontShowAgain || onboardingSetup.CurrentStepId == stepId)
            return onboardingSetup;
        
        onboardingSetup.CurrentStepId = stepId;
        
        AddSetting(EmployeeSettingsType.Onboarding, JsonConvert.SerializeObject(onboardingSetup),  createdBy);
        
        return onboardingSetup;
    }

    /// <summary>
    /// With no row, or the literal "null", this writes a minimal DTO: Status and Steps are null,
    /// StartedAt is DateTime.MinValue, and CurrentStepId is 0, which serializes as "". Otherwise
    /// only the flag is set and existing progress is kept.
    /// </summary>
    public OnboardingSetupDTO? SetDontShowAgain(string createdBy)
    {
        var setting = FindByType(EmployeeSettingsType.Onboarding);
        if (setting == null || setting.Value == "null")
        {
            var onboardingSetup = new OnboardingSetupDTO(){
                DontShowAgain = true
            };
            AddSetting(EmployeeSettingsType.Onboarding, JsonConvert.SerializeObject(onboardingSetup), createdBy);
            return onboardingSetup;
        }

        var onboardingSetupJson = JsonConvert.DeserializeObject<OnboardingSetupDTO>(setting.Value);
        
        onboardingSetupJson.DontShowAgain = true;
        
        AddSetting(EmployeeSettingsType.Onboarding, JsonConvert.SerializeObject(onboardingSetupJson), createdBy);

        return onboardingSetupJson;
    }
    
    #region Local models
    /// <summary>
    /// Stored shape of the Onboarding setting. Status fields hold the strings produced by
    /// GetStatus, and the completion checks compare against those strings.
    /// </summary>
    public class OnboardingSetupDTO
    {
        public string Status { get; set; }
        
        public bool DontShowAgain { get; set; }
        public DateTime StartedAt { get; set; }
        public DateTime? CompletedAt { get; set; }
        
        /// <summary>
        /// The enum is not serialized. It is written under the name "CurrentStepId" as a string
        /// code such as "planning". Unknown codes read back as 0, which is not a defined step.
        /// </summary>
        [JsonIgnore]
        public OnboardingStepEnum CurrentStepId { get; set; }
        [JsonProperty("CurrentStepId")]
        public string CurrentStepIdJs
        {
            get => GetStepId(CurrentStepId);
            set => CurrentStepId = GetStepEnum(value);
        }
        public List<OnboardingStepDTO> Steps { get; set; }
        
        /// <summary>
        /// True when the task has any entry in the step, whatever its status. IsTaskCompleted
        /// additionally requires the completed status.
        /// </summary>
        public bool IsTourExist(OnboardingStepEnum stepId, OnboardingTaskEnum taskId)
        {
            var step = Steps?
                .Where(x => x.StepId == stepId)
                .FirstOrDefault();
            return step?.Tasks?.Any(y => y.TaskId == taskId) ?? false;
        }

        /// <summary>
        /// False when the step is missing, the task is missing or the task is not completed.
        /// </summary>
        public bool IsTaskCompleted(OnboardingStepEnum stepId, OnboardingTaskEnum taskId)
        {
            var step = Steps?.FirstOrDefault(x => x.StepId == stepId);
            if (step == null) return false;
        
            return step.Tasks?.Any(t => t.TaskId == taskId && t.Status == GetStatus(OnboardingStatusEnum.Completed)) ?? false;
        }
    }
    
    public class OnboardingStepDTO
    {
        /// <summary>
        /// Same string-code mapping as CurrentStepId. An unknown step code becomes 0 rather than
        /// failing.
        /// </summary>
        [JsonIgnore]
        public OnboardingStepEnum StepId { get; set; }
        [JsonProperty("StepId")]
        public string StepIdJs
        {
            get => GetStepId(StepId);
            set => StepId = GetStepEnum(value);
        }
        public string Status { get; set; }
        public DateTime? CompletedAt { get; set; }
        public List<OnboardingStepTaskDTO> Tasks { get; set; }
    }

    public class OnboardingStepTaskDTO
    {
        /// <summary>
        /// Unlike step codes, an unknown task code makes GetTaskEnum throw during deserialization,
        /// so one bad code makes the whole onboarding value unreadable.
        /// </summary>
        [JsonIgnore]
        public OnboardingTaskEnum TaskId { get; set; }
        [JsonProperty("TaskId")]
        public string TaskIdJs
        {
            get => GetTaskId(TaskId);
            set => TaskId = GetTaskEnum(value);
        }
        public string Status { get; set; }
        public DateTime? CompletedAt { get; set; }
    }

    /// <summary>
    /// Values start at 1, so the 0 returned by GetStepEnum for an unknown code matches no step.
    /// </summary>
    public enum OnboardingStepEnum
    {
        CompanyInfo = 1,
        Appearance = 2,
        Memberships = 3,
        Employees = 4,
        Planning = 5,
        Members = 6
    }

    /// <summary>
    /// GetStepId and GetStepEnum must stay exact inverses. Stored JSON holds these strings, so
    /// renaming one breaks reading of existing data.
    /// </summary>
    public static string GetStepId(OnboardingStepEnum step) 
    {
        switch (step)
        {
            case OnboardingStepEnum.CompanyInfo: return "company";
            case OnboardingStepEnum.Appearance: return "appearance";
            case OnboardingStepEnum.Memberships: return "memberships";
            case OnboardingStepEnum.Employees: return "employees";
            case OnboardingStepEnum.Planning: return "planning";
            case OnboardingStepEnum.Members: return "members";
            default: return "";
        }
    }
    
    /// <summary>
    /// Unknown or null codes map to 0 instead of throwing, unlike GetTaskEnum.
    /// </summary>
    public static OnboardingStepEnum GetStepEnum(string stepId) 
    {
        switch (stepId)
        {
            case "company": return OnboardingStepEnum.CompanyInfo;
            case "appearance": return OnboardingStepEnum.Appearance;
            case "memberships": return OnboardingStepEnum.Memberships;
            case "employees": return OnboardingStepEnum.Employees;
            case "planning": return OnboardingStepEnum.Planning;
            case "members": return OnboardingStepEnum.Members;
            default: return 0;
        }
    }
    
    /// <summary>
    /// Stored only as the string codes from GetTaskId. The numbers matter only inside this process.
    /// </summary>
    public enum OnboardingTaskEnum
    {
        AddCompanyInfo = 1,
        AddFinancialInfo = 2,
        SetOppeningHours = 3,
        SetThemeColor = 4,
        UploadClubLogo = 5,
        CreateMembership = 6,
        CreateAuthorisationRoles = 7,
        AddEmployees = 8,
        CreateLocations = 9,
        CreateActivities = 10,
        CreateCalendar = 11,
        ImportOrCreateMembers = 12,
        ActivateWebshopViaMollie = 13,
        SendWelcomeEmail = 14
    }
    
    /// <summary>
    /// Values outside the enum become "", and GetTaskEnum throws on "". Such a task would be
    /// written but could not be read back.
    /// </summary>
    public static string GetTaskId(OnboardingTaskEnum task)
    {
        switch (task)
        {
            case OnboardingTaskEnum.AddCompanyInfo: return "company_info";
            case OnboardingTaskEnum.AddFinancialInfo: return "financial_info";
            case OnboardingTaskEnum.SetOppeningHours: return "opening_hours";
            case OnboardingTaskEnum.SetThemeColor: return "theme_color";
            case OnboardingTaskEnum.UploadClubLogo: return "upload_logo";
            case OnboardingTaskEnum.CreateMembership: return "create_membership";
            case OnboardingTaskEnum.CreateAuthorisationRoles: return "auth_roles";
            case OnboardingTaskEnum.AddEmployees: return "add_employees";
            case OnboardingTaskEnum.CreateLocations: return "create_locations";
            case OnboardingTaskEnum.CreateActivities: return "create_activities";
            case OnboardingTaskEnum.CreateCalendar: return "create_calendar";
            case OnboardingTaskEnum.ImportOrCreateMembers: return "import_members";
            case OnboardingTaskEnum.ActivateWebshopViaMollie: return "activate_webshop";
            case OnboardingTaskEnum.SendWelcomeEmail: return "welcome_email";
            default: return "";
        }
    }
    
    /// <summary>
    /// Inverse of GetTaskId. Any code not listed here, including an empty string, throws.
    /// </summary>
    public static OnboardingTaskEnum GetTaskEnum(string taskId)
    {
        switch (taskId)
        {
            case "company_info": return OnboardingTaskEnum.AddCompanyInfo;
            case "financial_info": return OnboardingTaskEnum.AddFinancialInfo;
            case "opening_hours": return OnboardingTaskEnum.SetOppeningHours;
            case "theme_color": return OnboardingTaskEnum.SetThemeColor;
            case "upload_logo": return OnboardingTaskEnum.UploadClubLogo;
            case "create_membership": return OnboardingTaskEnum.CreateMembership;
            case "auth_roles": return OnboardingTaskEnum.CreateAuthorisationRoles;
            case "add_employees": return OnboardingTaskEnum.AddEmployees;
            case "create_locations": return OnboardingTaskEnum.CreateLocations;
            case "create_activities": return OnboardingTaskEnum.CreateActivities;
            case "create_calendar": return OnboardingTaskEnum.CreateCalendar;
            case "import_members": return OnboardingTaskEnum.ImportOrCreateMembers;
            case "activate_webshop": return OnboardingTaskEnum.ActivateWebshopViaMollie;
            case "welcome_email": return OnboardingTaskEnum.SendWelcomeEmail;
            default: throw new Exception("Invalid taskId");
        }
    }
    
    /// <summary>
    /// Stored as strings from GetStatus, never as these numbers.
    /// </summary>
    public enum OnboardingStatusEnum
    {
        Pending = 1,
        InProgress = 2,
        Completed = 3
    }
    
    /// <summary>
    /// Values outside the enum fall back to "pending". Completion checks compare these exact
    /// strings, so changing them would make stored completed entries look incomplete.
    /// </summary>
    public static string GetStatus(OnboardingStatusEnum status)
    {
        switch (status)
        {
            case OnboardingStatusEnum.Pending: return "pending";
            case OnboardingStatusEnum.InProgress: return "in_progress";
            case OnboardingStatusEnum.Completed: return "completed";
            default: return "pending";
        }
    }
    #endregion
}
