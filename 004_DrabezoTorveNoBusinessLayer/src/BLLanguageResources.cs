using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using DAGUIResourcesTableAdapters = Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters.STGUIRESOURCESTableAdapter;

namespace Drabezo.TorveNo.BusinessLayer;

public class LanguageResource : BusinessObject
{
    public string LangId { get; set; }
    public string ResourceId { get; set; }

    public string Text { get; set; }
    public string Tooltip { get; set; }
    public bool Custom { get; set; }
}

/// <summary>
/// Resources for multiple languages.
/// Pass a language id in the constructor to load only that language, from the disk cache or the database.
/// Optionally, a prefilled dataset can be passed to the constructor.
/// If no language is passed to the constructor, all languages are loaded from the database right away.
/// </summary>
public class LanguageResources : BaseEnumerable<LanguageResource>
{
    /// <summary>
    /// Keys are built from upper-cased parts by every caller, so lookups match whatever casing the
    /// id or language arrived in. "nl" and "day" give "NL|DAY".
    /// </summary>
    private static string MakeKey(string lang, string id)
    {
        return lang + "|" + id;
    }
    /// <summary>
    /// Holds the lookup by key, while Items keeps the enumerable list; both are filled together
    /// through AddResource.
    /// </summary>
    private readonly ConcurrentDictionary<string, LanguageResource> _data;
    /// <summary>
    /// A language is added here before it is actually read, so a failed load is not retried for the
    /// lifetime of this object.
    /// </summary>
    private readonly HashSet<string> _loadedLanguages = new(StringComparer.OrdinalIgnoreCase);
    private bool _allLanguagesLoaded;

    private Dictionary<string, string> _versions;
    private bool _versionsChecked;

    public LanguageResources(ConnectedUser aConnectedUser, string aLanguageId = "") : base(aConnectedUser)
    {
        _data = new ConcurrentDictionary<string, LanguageResource>(StringComparer.Ordinal);

        // With a language, only that language is loaded (disk cache first). Without one, every
        // language is read from the database at once and written to disk.
        if (!string.IsNullOrEmpty(aLanguageId))
        {
            _languageId = aLanguageId;
            EnsureLanguage(aLanguageId);
        }
        else
        {
            using var ta = TableAdapters.GUIResourcesTableAdapter;
            using var table = NewFillTable();
            ta.Fill(table);
            var loaded = AddRows(table, null);
            _allLanguagesLoaded = true;
            StoreLanguagesToDisk(loaded);
        }
    }

    public LanguageResources(ConnectedUser aConnectedUser, STGUIRESOURCESDataTable data, Dictionary<string, string> aVersions = null) : base(aConnectedUser)
    {
        _data = new ConcurrentDictionary<string, LanguageResource>(StringComparer.Ordinal);

        // Passed-in versions skip the GETRESOURCEVERSIONS round trip; GetVersion will then never
        // query.
        if (aVersions != null)
        {
            _versions = aVersions;
            _versionsChecked = true;
        }

        // An empty table leaves nothing loaded and no language marked, so later lookups fall
        // through to EnsureLanguage.
        if (data.Rows.Count == 0)
            return;

        string lang;
        // Reading CultureId may throw for a user without a session; that case is treated like "no
        // language" and all rows are taken.
        try
        {
            lang = ConnectedUser?.CultureId;
        }
        catch
        {
            lang = null;
        }

        if (string.IsNullOrEmpty(lang))
        {
            var loaded = AddRows(data, null);
            _allLanguagesLoaded = true;
            StoreLanguagesToDisk(loaded);
        }
        else
        {
            var loaded = AddRows(data, lang);
            _loadedLanguages.Add(lang);
            StoreLanguagesToDisk(loaded);
        }
    }

    private void AddResource(LanguageResource aResource)
    {
        // A later resource with the same key replaces the lookup entry, but Items keeps both, so
        // the list can hold more entries than the lookup.
        _data[MakeKey(aResource.LangId, aResource.ResourceId)] = aResource;
        Items.Add(aResource);
    }

    private static STGUIRESOURCESDataTable NewFillTable()
    {
        // clearing the constraints speeds up loading of the resources
        var table = new STGUIRESOURCESDataTable { PrimaryKey = null };
        table.Constraints.Clear();
        return table;
    }

    private string _languageId = "";

    /// <summary>
    /// Returns only the rows added in this call, so the caller can write exactly those to the disk
    /// cache. A null language means every language in the table.
    /// </summary>
    private List<LanguageResource> AddRows(STGUIRESOURCESDataTable table, string aOnlyLanguage)
    {
        // Row values can still have mixed casing and aOnlyLanguage may come in as any case — normalize once outside the loop.
        var only = aOnlyLanguage?.ToUpperInvariant();

        var added = new List<LanguageResource>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        lock (Lock)
        {
            foreach (STGUIRESOURCESRow row in table.Rows)
            {
                var lang = row.lang_id.ToUpperInvariant();
                if (only != null && lang != only) continue;
                var id = row.resource_id.ToUpperInvariant();
                // Generated table rows don't enforce uniqueness (constraints are cleared above for speed)
                if (!seen.Add(MakeKey(lang, id)))
                    continue;
                var resource = new LanguageResource
                {
                    LangId = lang,
                    ResourceId = id,
                    Text = row.text ?? "",
                    Tooltip = row.tooltip ?? "",
                    Custom = row.custom,
                };
                AddResource(resource);
                added.Add(resource);
            }
        }
        return added;
    }

    /// <summary>
    /// Versions are fetched at most once per instance; a failed fetch leaves null, which turns off
    /// disk caching for every language.
    /// </summary>
    private string GetVersion(string aLanguageId)
    {
        if (!_versionsChecked)
        {
            _versionsChecked = true;
            _versions = ResourceDiskCache.TryGetVersions(ConnectedUser)?.Versions;
        }
        return _versions != null && _versions.TryGetValue(aLanguageId, out var version) ? version : null;
    }

    /// <summary>
    /// Writes each language to its own cache file, so rows fetched
    /// for one language never overwrite another language's cached entry.
    /// </summary>
    private void StoreLanguagesToDisk(List<LanguageResource> aResources)
    {
        try
        {
            foreach (var group in aResources.GroupBy(x => x.LangId))
            {
                var version = GetVersion(group.Key);
                // Without a known version no file is written, since a file name without a version
                // could never be matched on load.
                if (version != null)
                    ResourceDiskCache.Store(group.Key, version, group.ToList());
            }
        }
        catch { } // caching is best-effort only
    }

    // ensure a language is loaded: first try disk cache if version matches,
    // otherwise query database with FillByLangId and store result in disk cache
    private void EnsureLanguage(string aLanguageId)
    {
        // Once all languages are loaded, nothing is reloaded; an empty id is ignored rather than
        // loading anything.
        if (_allLanguagesLoaded || string.IsNullOrEmpty(aLanguageId)) return;
        var lang = aLanguageId.ToUpperInvariant();

        lock (Lock)
        {
            // Add both marks the language and detects an earlier load under the same lock, so two
            // callers never load it twice.
            if (!_loadedLanguages.Add(lang)) return;

            try
            {
                var version = GetVersion(lang);
                if (version != null)
                {
                    var cached = ResourceDiskCache.TryLoad(lang, version);
                    if (cached != null)
                    {
                        foreach (var item in cached)
                            AddResource(new LanguageResource
                            {
                                LangId = lang,
                                ResourceId = item.Id,
                                Text = item.Text ?? "",
                                Tooltip = item.Tooltip ?? "",
                                Custom = item.Custom,
                            });
                        // A cache hit skips the database entirely; the file content is trusted as
                        // matching the version in its name.
                        return;
                    }
                }

                using var ta = TableAdapters.GUIResourcesTableAdapter;
                using var table = NewFillTable();
                ta.FillByLangId(table, lang);
                // The filter is null because FillByLangId already limits rows to this language.
                var loaded = AddRows(table, null);
                if (version != null)
                    ResourceDiskCache.Store(lang, version, loaded);

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed language simply translates to empty
                // strings.
                InsertLoggingError(ex, "LanguageResources.EnsureLanguage", "");
            }
        }
    }

    /// <summary>
    /// Loads all languages of the connected user; used by GetAllCustomResources.
    /// </summary>
    private void EnsureAllLanguages()
    {
        if (_allLanguagesLoaded) return;
        var languages = ConnectedUser?.Languages;
        if (languages != null)
        {
            foreach (var language in languages)
                EnsureLanguage(language.Id);
        }
        // Marked loaded even if some languages failed, so later EnsureLanguage calls are skipped
        // for every language.
        _allLanguagesLoaded = true;
    }

    public string Translate(string aId)
    {
        // The culture is captured on first use and then kept, even if the user's culture changes
        // later.
        if (string.IsNullOrEmpty(_languageId))
            _languageId = ConnectedUser.CultureId;
        return TranslateInternal(aId, _languageId);
    }

    public string Translate(string aId, string aLanguageId)
    {
        if (string.IsNullOrEmpty(aId)) return string.Empty;
        return TranslateInternal(aId, aLanguageId);
    }

    private string TranslateInternal(string aId, string lang)
    {
        if (string.IsNullOrEmpty(aId))
            return string.Empty;
        if (string.IsNullOrEmpty(lang))
            lang = ConnectedUser.CultureId;

        lang = lang.ToUpperInvariant();
        aId = aId.ToUpperInvariant();

        // make sure the language is loaded before reading the cache
        EnsureLanguage(lang);

        // Look for the id as passed first
        var key = MakeKey(lang, aId);
        if (_data.TryGetValue(key, out var resource))
            return resource.Text;

        // Do we have an id ending in a number which is not a member of the group? (e.g. DAY1) Translate that!
        if (aId.Length > 1 && char.IsDigit(aId[aId.Length - 1]))
        {
            var inverted = aId.Substring(0, aId.Length - 1);

            // Let's try that again for this language
            key = MakeKey(lang, inverted);
            if (_data.TryGetValue(key, out resource))
                return resource.Text;
        }

        // Nothing found. We don't fall back to other languages; return empty
        return string.Empty;
    }

    public string Translate(string aId, string aLanguageId, string aArg1, string aArg2 = "", string aArg3 = "", string aArg4 = "")
    {
        var res = this.Translate(aId, aLanguageId);
        // Texts without a brace are returned unformatted, so a stray brace in a translation can
        // make string.Format throw.
        if (res.IndexOf('{') < 0)
            return res;
        else
            return string.Format(res, aArg1, aArg2, aArg3, aArg4);
    }

    public string TranslateToolTip(string aId, string aLanguageId)
    {
        // ensure languages are loaded before read-only lookups
        var lang = aLanguageId.ToUpperInvariant();
        var id = aId.ToUpperInvariant();
        EnsureLanguage(lang);

        // Look for the id as passed first
        if (_data.TryGetValue(MakeKey(lang, id), out var resource))
            return resource.Tooltip;

        // then fall back to NL
        if (ConnectedUser.CultureId != "NL")
        {
            EnsureLanguage("NL");
            if (_data.TryGetValue(MakeKey("NL", id), out resource))
                return resource.Tooltip;
        }

        return string.Empty;
    }

    public bool IsCustom(string aId)
    {
        if (string.IsNullOrEmpty(_languageId))
            _languageId = ConnectedUser.CultureId;

        var lang = _languageId.ToUpperInvariant();
        var id = aId.ToUpperInvariant();

        // make sure the language is loaded before reading the cache
        EnsureLanguage(lang);

        if (_data.TryGetValue(MakeKey(lang, id), out var resource))
            return resource.Custom;

        // Id ending in a number that is not a group member (e.g. DAY1): check custom flag for the base id
        if (id.Length > 1 && char.IsDigit(id[id.Length - 1]))
        {
            var inverted = id.Substring(0, id.Length - 1);
            if (_data.TryGetValue(MakeKey(lang, inverted), out resource))
                return resource.Custom;
        }

        return false;
    }

    private List<IGrouping<string, ResourcesGetDTO>> CustomResources;
    public List<IGrouping<string, ResourcesGetDTO>> GetAllCustomResources()
    {
        // The result is computed once and kept; languages loaded afterwards never show up in it.
        if (CustomResources != null)
            return CustomResources;

        // ensure all languages are loaded before filtering for custom resources
        EnsureAllLanguages();

        if (this.Items != null)
        {
            List<LanguageResource> snapshot;
            lock (Lock)
            {
                snapshot = Items.ToList();
            }
            CustomResources = snapshot
                .Where(x => x.Custom)
                .Select(x => new ResourcesGetDTO()
                {
                    LanguageId = x.LangId,
                    ResourceId = x.ResourceId,
                    Text = x.Text,
                    Tooltip = x.Tooltip,
                })
                .GroupBy(x => x.LanguageId.ToLower())
                .ToList();
        }
        return CustomResources;
    }
}

public class ResourcesGetDTO
{
    public string LanguageId { get; set; }
    public string ResourceId { get; set; }
    public string Text { get; set; }
    public string Tooltip { get; set; }
}

/// <summary>
/// Per-language disk cache with a per-language version key.
/// One JSON file per language: Cache/Resources/{LangId}_{Version}.json
/// versions loaded once via a single GETRESOURCEVERSIONS call (1 round trip, returns all versions + support flag)
/// load = one file read if version matches, otherwise query FillByLangId and write a new per-language file.
/// store = one JSON serialize + write
/// </summary>
internal static class ResourceDiskCache
{
    private const string Folder = "Resources";

    internal class ResourceVersionInfo
    {
        public Dictionary<string, string> Versions { get; set; }
        public bool GetGeneralSupportsSkip { get; set; }
    }

    /// <summary>
    /// Single call to GETRESOURCEVERSIONS: all languages + version, plus whether GET_GENERAL supports skipCache.
    /// </summary>
    internal static ResourceVersionInfo TryGetVersions(ConnectedUser aConnectedUser)
    {
        try
        {
            // Case-insensitive keys, so the upper-cased language ids from callers match.
            var result = new ResourceVersionInfo { Versions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };

            using var conn = aConnectedUser.GetConnection();
            using var cmd = new SqlCommand("GETRESOURCEVERSIONS", conn) { CommandType = CommandType.StoredProcedure };
            using var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // Rows with a null in either version column are left out, which disables caching
                // for that language. Version parts 3 and 7 give "3_7".
                if (!reader.IsDBNull(1) && !reader.IsDBNull(2))
                    result.Versions[reader.GetString(0).ToUpperInvariant()] =
                        $"{Convert.ToInt32(reader[1])}_{Convert.ToInt32(reader[2])}";
            }

            // A second result set, if present, carries the skip-cache support flag, where 1 means
            // supported.
            if (reader.NextResult() && reader.Read())
                result.GetGeneralSupportsSkip = Convert.ToInt32(reader[0]) == 1;

            return result;
        }
        catch { return null; }
    }

    /// <summary>Returns cached resources for the given language if version matches; null on miss.</summary>
    internal static List<CachedResource> TryLoad(string aLanguageId, string aVersion)
    {
        try
        {
            var data = ClubUtilities.GetFileFromCache(aLanguageId + "_" + aVersion, Folder, "json");
            if (data == null) return null;
            return JsonConvert.DeserializeObject<List<CachedResource>>(System.Text.Encoding.UTF8.GetString(data));
        }
        catch { return null; }
    }

    internal class CachedResource
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Tooltip { get; set; }
        public bool Custom { get; set; }
    }

    internal static void Store(string aLanguageId, string aVersion, List<LanguageResource> aResources)
    {
        try
        {
            // The key doubles as file name, so reserved characters are removed before it is used.
            var key = ClubUtilities.RemoveReservedCharacters(aLanguageId + "_" + aVersion);
            var dtos = aResources.Select(x => new CachedResource { Id = x.ResourceId, Text = x.Text, Tooltip = x.Tooltip, Custom = x.Custom }).ToList();
            ClubUtilities.StoreFileInCache(key, Folder, key + ".json", System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dtos)));

            // delete old version files for this language so their stale contents don't linger.
            var dir = ClientFolders.Data("Cache", Folder);
            var prefix = ClubUtilities.RemoveReservedCharacters(aLanguageId) + "_";
            // The prefix includes the underscore so that "NL_" does not also match files of a
            // language such as "NLB".
            foreach (var f in Directory.GetFiles(dir, prefix + "*.json"))
            {
                if (!Path.GetFileNameWithoutExtension(f).Equals(key, StringComparison.OrdinalIgnoreCase))
                    File.Delete(f);
            }
        }
        catch { } // caching is best-effort only
    }
}
