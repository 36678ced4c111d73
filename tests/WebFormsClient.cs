/*
 * Plays the part of a browser against ASP.NET Web Forms pages. Each response is kept in Html and
 * parsed into the name/value pairs a browser would post. Callers edit those pairs by control ID
 * with Set, Check and Attach and send them back with Post or Change. Every response replaces the
 * field list, so edits belong to the page last loaded and must come after the Get or Post that
 * produced it. Each Post goes to the URL of the last response.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace ZAdmin.Tests;

/// <summary>
/// A small Web Forms client: keeps the session cookie, reads the form's fields (hidden state,
/// text boxes, check boxes, selects, text areas) and posts the form back with a button or an
/// __EVENTTARGET. Fields are named by their control ID, the end of their UniqueID.
/// </summary>
public sealed class WebFormsClient
{
    private readonly HttpClient http;
    /// <summary>
    /// Request URI of the last response, which every Post goes back to.
    /// </summary>
    private Uri url;
    /// <summary>
    /// Fields to post in page order; one name appears several times for a multiple selection.
    /// </summary>
    private List<KeyValuePair<string, string>> fields = new();
    /// <summary>
    /// Files for the next Post, keyed by full field name, and cleared once sent.
    /// </summary>
    private readonly Dictionary<string, (string FileName, byte[] Bytes)> files = new();

    public string Html { get; private set; } = "";

    public WebFormsClient(string baseUrl)
    {
        // The cookie container keeps the session cookie across requests.
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri(baseUrl) };
    }

    public async Task Get(string path)
    {
        var response = await http.GetAsync(path);
        await Read(response);
    }

    /// <summary>Posts the form back, as a click on the button with this ID when one is named.</summary>
    public async Task Post(string button = null, string eventTarget = null)
    {
        // Works on a copy so the button and event target are sent once and not kept in the field
        // state.
        var data = new List<KeyValuePair<string, string>>(fields);
        if (button != null)
        {
            string name = Name(button);
            // An image button posts click coordinates as name.x and name.y instead of a name=value
            // pair.
            if (Regex.IsMatch(Html, $"<input[^>]*type=\"image\"[^>]*name=\"{Regex.Escape(name)}\""))
                data.AddRange(new[] { Pair(name + ".x", "1"), Pair(name + ".y", "1") });
            else
                data.Add(Pair(name, "x"));
        }
        if (eventTarget != null)
        {
            // Replaces the hidden event fields; a target containing $ is already a UniqueID and is
            // sent as is, otherwise its full name is looked up.
            data.RemoveAll(pair => pair.Key == "__EVENTTARGET" || pair.Key == "__EVENTARGUMENT");
            data.Add(Pair("__EVENTTARGET", eventTarget.Contains('$') ? eventTarget : Name(eventTarget)));
            data.Add(Pair("__EVENTARGUMENT", ""));
        }

        HttpContent content;
        // Without files the form is URL-encoded; with any, it goes as multipart with each file
        // typed application/octet-stream.
        if (files.Count == 0)
            content = new FormUrlEncodedContent(data);
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var pair in data) multipart.Add(new StringContent(pair.Value), pair.Key);
            foreach (var file in files)
            {
                var bytes = new ByteArrayContent(file.Value.Bytes);
                bytes.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                multipart.Add(bytes, file.Key, file.Value.FileName);
            }
            content = multipart;
            files.Clear();
        }
        await Read(await http.PostAsync(url, content));
    }

    /// <summary>Posts back a change of an AutoPostBack select to the given option value.</summary>
    public Task Change(string select, string value)
    {
        Set(select, value);
        return Post(eventTarget: select);
    }

    public void Set(string id, params string[] values)
    {
        string name = Name(id);
        // Replaces all earlier values of the field; passing no values leaves it out of the post.
        fields.RemoveAll(pair => pair.Key == name);
        fields.AddRange(values.Select(value => Pair(name, value)));
    }

    /// <summary>
    /// A checked box posts on, an unchecked one posts nothing.
    /// </summary>
    public void Check(string id, bool on) => Set(id, on ? new[] { "on" } : Array.Empty<string>());

    public void Attach(string id, string fileName, byte[] bytes) => files[Name(id)] = (fileName, bytes);

    /// <summary>The field's value as it would be posted: "" when there is none.</summary>
    public string Value(string id) => Values(id).FirstOrDefault() ?? "";

    public string[] Values(string id)
    {
        string name = Name(id);
        return fields.Where(pair => pair.Key == name).Select(pair => pair.Value).ToArray();
    }

    /// <summary>
    /// True whenever the field has any value to post.
    /// </summary>
    public bool Checked(string id) => Values(id).Length > 0;

    /// <summary>The texts of a select's options, in order.</summary>
    public string[] Options(string id) => OptionTags(SelectBody(id))
        .Select(option => option.Text).ToArray();

    /// <summary>The option value whose text this is.</summary>
    public string OptionValue(string id, string text) =>
        OptionTags(SelectBody(id)).First(option => option.Text == text).Value;

    /// <summary>The messages of the alert() calls that the page registered.</summary>
    public string[] Alerts => Regex.Matches(Html, @"alert\('((?:[^'\\]|\\.)*)'\)")
        .Select(match => Regex.Unescape(match.Groups[1].Value)).ToArray();

    /// <summary>The full name of the form field whose UniqueID ends with this ID.</summary>
    public string Name(string id)
    {
        // Takes the first name attribute that equals the ID or ends in $ID, so tbName matches
        // ctl00$main$tbName, and throws when the page has none.
        var match = Regex.Match(Html, $"name=\"((?:[^\"]*\\$)?{Regex.Escape(id)})\"");
        if (!match.Success) throw new KeyNotFoundException($"No field {id} on the page.");
        return WebUtility.HtmlDecode(match.Groups[1].Value);
    }

    private async Task Read(HttpResponseMessage response)
    {
        url = response.RequestMessage.RequestUri;
        Html = await response.Content.ReadAsStringAsync();
        // The body goes into the exception message so that a server error page shows in the
        // failure output.
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"{(int)response.StatusCode} from {url}:\n{Html}");
        fields = ReadFields(Html);
    }

    /// <summary>
    /// Singleline lets the lazy match span lines and stop at the first closing tag.
    /// </summary>
    private string SelectBody(string id) => Regex.Match(Html,
        $"<select[^>]*name=\"{Regex.Escape(Name(id))}\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;

    /// <summary>
    /// An option without a value attribute uses its trimmed text as its value.
    /// </summary>
    private static IEnumerable<(string Text, string Value, bool Selected)> OptionTags(string body) =>
        Regex.Matches(body, "<option([^>]*)>(.*?)</option>", RegexOptions.Singleline).Select(match => (
            WebUtility.HtmlDecode(match.Groups[2].Value.Trim()),
            WebUtility.HtmlDecode(Attribute(match.Groups[1].Value, "value") ?? match.Groups[2].Value.Trim()),
            Regex.IsMatch(match.Groups[1].Value, @"\bselected\b")));

    private static List<KeyValuePair<string, string>> ReadFields(string html)
    {
        var result = new List<KeyValuePair<string, string>>();
        foreach (Match input in Regex.Matches(html, "<input([^>]*)>"))
        {
            string attributes = input.Groups[1].Value;
            string name = Attribute(attributes, "name");
            string type = (Attribute(attributes, "type") ?? "text").ToLowerInvariant();
            // Buttons and file inputs are posted only when clicked or attached, so they are left
            // out of the stored fields.
            if (name == null || type is "submit" or "image" or "file" or "button") continue;
            // Unchecked boxes and radios post nothing; a checked one without a value posts on.
            if (type is "checkbox" or "radio" && !Regex.IsMatch(attributes, @"\bchecked\b")) continue;
            result.Add(Pair(name, Attribute(attributes, "value") ?? (type is "checkbox" or "radio" ? "on" : "")));
        }
        foreach (Match select in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = OptionTags(select.Groups[2].Value).ToList();
            var chosen = options.Where(option => option.Selected).ToList();
            // A single select with nothing marked selected posts its first option; a multiple
            // select posts none, and an empty select posts nothing.
            if (chosen.Count == 0 && options.Count > 0 && !select.Groups[1].Value.Contains("multiple"))
                chosen.Add(options[0]);
            string name = Attribute(select.Groups[1].Value, "name");
            result.AddRange(chosen.Select(option => Pair(name, option.Value)));
        }
        foreach (Match area in Regex.Matches(html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
            result.Add(Pair(Attribute(area.Groups[1].Value, "name"), WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'))));
        return result;
    }

    private static string Attribute(string attributes, string name)
    {
        // Returns the HTML-decoded quoted value of the first match, or null when the attribute is
        // absent.
        var match = Regex.Match(attributes, $"\\b{name}=\"([^\"]*)\"");
        return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
    }

    private static KeyValuePair<string, string> Pair(string key, string value) => new(key, value);
}
