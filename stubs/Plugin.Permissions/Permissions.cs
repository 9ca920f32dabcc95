// Stand-in for Plugin.Permissions (not served by NuGet here): the phone's permission prompt, where the user answers PromptAnswer (yes by default).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Location }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public static class CrossPermissions
    {
        /// <summary>Settable so a platform head can put its own implementation in.</summary>
        public static IPermissions Current { get; set; } = PermissionsImplementation.Current;
    }

    /// <summary>
    /// Every permission starts Unknown. A request "shows the prompt": the user answers
    /// PromptAnswer, which is recorded and later returned by Check. Tasks complete at once, so
    /// callers may read .Result on the UI thread.
    /// </summary>
    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        /// <summary>What the user answers to a prompt or sets in the app settings screen.</summary>
        public PermissionStatus PromptAnswer { get; set; } = PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_statuses)
                return Task.FromResult(_statuses.TryGetValue(permission, out var s) ? s : PermissionStatus.Unknown);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (_statuses)
                foreach (var permission in permissions)
                {
                    if (!_statuses.TryGetValue(permission, out var status) || status != PermissionStatus.Granted)
                        _statuses[permission] = status = PromptAnswer;
                    results[permission] = status;
                }
            return Task.FromResult(results);
        }

        /// <summary>The user visits the app settings screen and sets every permission to PromptAnswer.</summary>
        public bool OpenAppSettings()
        {
            lock (_statuses)
                foreach (Permission permission in Enum.GetValues(typeof(Permission)))
                    if (permission != Permission.Unknown)
                        _statuses[permission] = PromptAnswer;
            return true;
        }

        /// <summary>
        /// Records the answers the platform reports (generic, so an Android head can pass its own
        /// grant enum: 0 = granted, anything else = denied). Location permission names map to
        /// Permission.Location; others are ignored.
        /// </summary>
        public void OnRequestPermissionsResult<TGrant>(int requestCode, string[] permissions, TGrant[] grantResults) where TGrant : struct, Enum
        {
            lock (_statuses)
                for (var i = 0; i < Math.Min(permissions?.Length ?? 0, grantResults?.Length ?? 0); i++)
                    if (permissions[i] != null && permissions[i].ToUpperInvariant().Contains("LOCATION"))
                        _statuses[Permission.Location] = Convert.ToInt32(grantResults[i]) == 0 ? PermissionStatus.Granted : PermissionStatus.Denied;
        }
    }
}
