// Stand-in for the old preview Microsoft.Identity.Client (B2C policy API; NuGet here serves only 4.x): a local sign-in service issuing unsigned JWTs for one local account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public enum UiOptions { ForceLogin, SelectAccount }

    /// <summary>What a platform head hands over for showing the sign-in UI; unused here.</summary>
    public interface IPlatformParameters { }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public string ErrorCode { get; }
    }

    public class MsalServiceException : MsalException
    {
        public MsalServiceException(string errorCode, string message) : base(errorCode, message) { }
    }

    public class MsalSilentTokenAcquisitionException : MsalException
    {
        public MsalSilentTokenAcquisitionException() : base("failed_to_acquire_token_silently", "No signed-in account in the token cache; interactive sign-in is required.") { }
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(string token, DateTimeOffset expiresOn) { Token = token; ExpiresOn = expiresOn; }

        /// <summary>An unsigned JWT ("alg":"none").</summary>
        public string Token { get; }
        /// <summary>In UTC, as the sign-in service gives it.</summary>
        public DateTimeOffset ExpiresOn { get; }
    }

    /// <summary>
    /// The token cache, shared by every PublicClientApplication of the process and keyed by client id:
    /// the signed-in account and its latest token per policy. As on a phone, the signed-in account of
    /// each client id is kept between starts: a file "signin-{clientId}.txt" in the app's data folder
    /// (GREENUP_DATA_DIR, default LocalApplicationData/GreenUp), read when the process starts.
    /// </summary>
    public class TokenCache
    {
        private const string FilePrefix = "signin-", FileExtension = ".txt";
        internal static readonly TokenCache Shared = new TokenCache();
        internal class Entry { public Account Account; public readonly Dictionary<string, AuthenticationResult> Tokens = new Dictionary<string, AuthenticationResult>(); }
        internal readonly Dictionary<string, Entry> Entries = new Dictionary<string, Entry>();

        private TokenCache()
        {
            var folder = DataFolder;
            if (!Directory.Exists(folder)) return;
            foreach (var file in Directory.GetFiles(folder, FilePrefix + "*" + FileExtension))
            {
                var clientId = Path.GetFileNameWithoutExtension(file).Substring(FilePrefix.Length);
                var account = Account.FromLines(File.ReadAllLines(file));
                if (account != null) Entries[clientId] = new Entry { Account = account };
            }
        }

        private static string DataFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GREENUP_DATA_DIR");
                return string.IsNullOrWhiteSpace(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GreenUp")
                    : dir;
            }
        }

        private static string FileOf(string clientId) => Path.Combine(DataFolder, FilePrefix + clientId + FileExtension);

        /// <summary>Keeps the account signed in for this client id (called under the Entries lock).</summary>
        internal static void Save(string clientId, Account account)
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllLines(FileOf(clientId), account.ToLines());
        }

        /// <summary>Signs the account of this client id out: silent acquisition fails until the next interactive sign-in.</summary>
        public void Clear(string clientId)
        {
            lock (Entries)
            {
                Entries.Remove(clientId ?? "");
                var file = FileOf(clientId ?? "");
                if (File.Exists(file)) File.Delete(file);
            }
        }
    }

    internal class Account
    {
        public string Email, Name, Country, ObjectId;

        /// <summary>The local account: GREENUP_SIGNIN_EMAIL (default user@example.com) and GREENUP_SIGNIN_COUNTRY (default France: the app reads the country claim as a country name); the object id is derived from the email.</summary>
        public static Account FromEnvironment()
        {
            string Env(string name, string fallback) { var v = Environment.GetEnvironmentVariable(name); return string.IsNullOrWhiteSpace(v) ? fallback : v.Trim(); }
            var email = Env("GREENUP_SIGNIN_EMAIL", "user@example.com");
            using (var md5 = MD5.Create())
                return new Account
                {
                    Email = email,
                    Name = email.Split('@')[0],
                    Country = Env("GREENUP_SIGNIN_COUNTRY", "France"),
                    ObjectId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(email.ToLowerInvariant()))).ToString()
                };
        }

        /// <summary>The lines of the kept file: email, name, country, object id.</summary>
        public string[] ToLines() => new[] { Email, Name, Country, ObjectId };

        public static Account FromLines(string[] lines) =>
            lines.Length < 4 ? null : new Account { Email = lines[0], Name = lines[1], Country = lines[2], ObjectId = lines[3] };
    }

    public class PublicClientApplication
    {
        private static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);
        private readonly string _authority;
        private readonly string _clientId;

        public PublicClientApplication(string authority, string clientId)
        {
            _authority = authority;
            _clientId = clientId ?? "";
        }

        public TokenCache UserTokenCache => TokenCache.Shared;

        public IPlatformParameters PlatformParameters { get; set; }

        /// <summary>
        /// Returns the cached token of the signed-in account for the policy, issuing a fresh one
        /// (a refresh) when it is missing, expired or forceRefresh is set. Throws
        /// MsalSilentTokenAcquisitionException when no account is signed in.
        /// </summary>
        public Task<AuthenticationResult> AcquireTokenSilentAsync(string[] scopes, string userIdentifier, string authority, string policy, bool forceRefresh)
        {
            lock (TokenCache.Shared.Entries)
            {
                if (!TokenCache.Shared.Entries.TryGetValue(_clientId, out var entry))
                    throw new MsalSilentTokenAcquisitionException();
                if (forceRefresh || !entry.Tokens.TryGetValue(policy ?? "", out var result) || result.ExpiresOn <= DateTimeOffset.Now)
                    result = Issue(entry, authority, policy);
                return Task.FromResult(result);
            }
        }

        /// <summary>
        /// The interactive sign-in, completed at once by the local account. ForceLogin signs in the
        /// account named by the environment; otherwise (profile editing) the signed-in account is
        /// kept if there is one. GREENUP_SIGNIN_CANCEL=1 makes the user cancel.
        /// </summary>
        public Task<AuthenticationResult> AcquireTokenAsync(string[] scopes, string loginHint, UiOptions options, string extraQueryParameters, string[] additionalScope, string authority, string policy)
        {
            if (Environment.GetEnvironmentVariable("GREENUP_SIGNIN_CANCEL") == "1")
                throw new MsalServiceException("authentication_canceled", "User canceled authentication.");
            lock (TokenCache.Shared.Entries)
            {
                if (options == UiOptions.ForceLogin || !TokenCache.Shared.Entries.TryGetValue(_clientId, out var entry))
                {
                    TokenCache.Shared.Entries[_clientId] = entry = new TokenCache.Entry { Account = Account.FromEnvironment() };
                    TokenCache.Save(_clientId, entry.Account);
                }
                return Task.FromResult(Issue(entry, authority, policy));
            }
        }

        private AuthenticationResult Issue(TokenCache.Entry entry, string authority, string policy)
        {
            var now = DateTimeOffset.UtcNow;
            var expires = now + Lifetime;
            var a = entry.Account;
            var payload = "{" + string.Join(",", new[]
            {
                Pair("iss", authority ?? _authority), Pair("aud", _clientId), Pair("sub", a.ObjectId), Pair("oid", a.ObjectId),
                Pair("name", a.Name), "\"emails\":[" + Quote(a.Email) + "]", Pair("country", a.Country), Pair("tfp", policy ?? ""),
                "\"iat\":" + now.ToUnixTimeSeconds(), "\"exp\":" + expires.ToUnixTimeSeconds()
            }) + "}";
            var token = Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Base64Url(payload) + ".";
            return entry.Tokens[policy ?? ""] = new AuthenticationResult(token, expires);
        }

        private static string Pair(string name, string value) => Quote(name) + ":" + Quote(value);

        private static string Quote(string s) =>
            "\"" + string.Concat((s ?? "").Select(c => c == '"' || c == '\\' ? "\\" + c : c < ' ' ? $"\\u{(int)c:x4}" : c.ToString())) + "\"";

        private static string Base64Url(string json) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
