/*
 * Builds the AppSettings object the app reads its configuration from. GenerateCommonSettings first
 * fills the parts that are the same everywhere. The switch on the static Environment property then
 * adds four groups (HockeyApp, Azure, Api, AD), each created as a new object. Last, an optional
 * process environment variable can move the Api endpoints and the AD authority to another server.
 * Each call to Get builds new objects, so a caller that changes the returned settings does not
 * affect later calls.
 */
using System;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Environment = Landalin.Calberix.GreenUp.Core.Environment;

namespace Landalin.Calberix.GreenUp.Providers
{
    /// <summary>
    /// Holds no instance state and takes no constructor arguments. The only input besides the
    /// hard-coded values is the GREENUP_ELIOT_URL process variable, which Get reads on every call.
    /// </summary>
    public class AppSettingsProvider : IAppSettingsProvider
    {
        /// <summary>
        /// This is fixed to CalberixProduction, so only that branch of Get runs in this build.
        /// Selecting another environment means changing this value and rebuilding.
        /// </summary>
        public static Environment Environment => Environment.CalberixProduction;

        /// <summary>
        /// The order of the steps matters. Common settings come first, the switch then assigns
        /// whole new group objects rather than merging into existing ones, and the URL override
        /// runs last so it acts on whichever endpoints the chosen case set.
        /// </summary>
        public AppSettings Get()
        {
            // Only Translate and Borne are filled here. The override below reads settings.Api and
            // settings.AD, so every case of the switch has to assign both.
            AppSettings settings = GenerateCommonSettings();

            // Seven enum values are handled. Any other value, such as an integer cast to
            // Environment that matches no case, reaches default and makes Get throw instead of
            // returning partial settings.
            switch (Environment)
            {
                // Differs from the other non-production cases only in its Azure group: its own
                // client id, policy names ending in "-local-dev" and its own tenant name. The
                // scope is the same as in the preproduction cases.
                case Environment.EliotDev:
                    settings.HockeyApp = new HockeyAppSettings
                    {
                        AndroidKey = "HOCKEYAPP_ANDROID_KEY_DEV",
                        IosKey = "HOCKEYAPP_IOS_KEY_DEV"
                    };
                    settings.Azure = new AzureSettings
                    {
                        ClientId = "AZURE_CLIENT_ID_DEV",
                        ResetPasswordPolicy = "B2C_1_Eliot-Password-local-dev",
                        SignInPolicy = "B2C_1_Eliot-SignUporSignIn-local-dev",
                        ProfilePolicy = "B2C_1_Eliot-Profile-local-dev",
                        TenantName = "uamtenantdev",
                        Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
                    };
                    // The Api and AD blocks are identical in all six non-production cases.
                    // Changing a preproduction endpoint or key therefore means editing each of
                    // those six cases.
                    settings.Api = new ApiSettings
                    {
                        EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
                        EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
                        EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
                        ApiKeyDevice = "API_KEY_PREPRODUCTION",
                        ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
                        CguParamDocType = "ToU",
                        CguParamExtension = "_fragmenthtml"
                    };
                    // Authority is a full URL ending in a slash. The override below rewrites it
                    // the same way as the Api endpoints.
                    settings.AD = new ADSettings
                    {
                        Authority = "https://login.microsoftonline.com/cgutenant.example/",
                        ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
                        ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
                        ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
                    };
                    break;
                // Uses the same HockeyApp keys as EliotDev, but its Azure group uses the shared
                // preproduction client id, policies and tenant.
                case Environment.LandalinDev:
					settings.HockeyApp = new HockeyAppSettings
                    {
                        AndroidKey = "HOCKEYAPP_ANDROID_KEY_DEV",
                        IosKey = "HOCKEYAPP_IOS_KEY_DEV"
                    };
                    // Only this case and CalberixPreProd set CguTenantName. In every other case it
                    // keeps the AzureSettings default.
                    settings.Azure = new AzureSettings
                    {
                        ClientId = "AZURE_CLIENT_ID_PREPRODUCTION",
                        ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
                        SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
                        TenantName = "UamTenantPP",
						CguTenantName = "cgutenant",
                        Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
                    };
                    settings.Api = new ApiSettings
                    {
                        EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
                        EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
                        EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
                        ApiKeyDevice = "API_KEY_PREPRODUCTION",
                        ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
                        CguParamDocType = "ToU",
                        CguParamExtension = "_fragmenthtml"
                    };
                    settings.AD = new ADSettings
                    {
                        Authority = "https://login.microsoftonline.com/cgutenant.example/",
                        ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
                        ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
                        ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
                    };
                    break;
                // Matches LandalinDev except for its HockeyApp keys and the missing CguTenantName.
                case Environment.LandalinIntegration:
					settings.HockeyApp = new HockeyAppSettings
                    {
						AndroidKey = "HOCKEYAPP_ANDROID_KEY_INTEGRATION",
						IosKey = "HOCKEYAPP_IOS_KEY_INTEGRATION"
					};
					settings.Azure = new AzureSettings
                    {
						ClientId = "AZURE_CLIENT_ID_PREPRODUCTION",
						ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
						SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
						TenantName = "UamTenantPP",
						Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
					};
					settings.Api = new ApiSettings
                    {
						EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
						EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
						EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
						ApiKeyDevice = "API_KEY_PREPRODUCTION",
						ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
						CguParamDocType = "ToU",
						CguParamExtension = "_fragmenthtml"
					};
					settings.AD = new ADSettings
                    {
						Authority = "https://login.microsoftonline.com/cgutenant.example/",
						ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
						ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
						ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
					};
                    break;
                // Matches LandalinIntegration in every group except HockeyApp.
                case Environment.LandalinXTC:
					settings.HockeyApp = new HockeyAppSettings
                    {
						AndroidKey = "HOCKEYAPP_ANDROID_KEY_XTC",
						IosKey = "HOCKEYAPP_IOS_KEY_XTC"
					};
					settings.Azure = new AzureSettings
                    {
						ClientId = "AZURE_CLIENT_ID_PREPRODUCTION",
						ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
						SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
						TenantName = "UamTenantPP",
						Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
					};
					settings.Api = new ApiSettings
                    {
						EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
						EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
						EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
						ApiKeyDevice = "API_KEY_PREPRODUCTION",
						ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
						CguParamDocType = "ToU",
						CguParamExtension = "_fragmenthtml"
					};
					settings.AD = new ADSettings
                    {
						Authority = "https://login.microsoftonline.com/cgutenant.example/",
						ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
						ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
						ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
					};
                    break;
                // Also matches LandalinIntegration except for its HockeyApp keys.
                case Environment.CalberixIntegration:
					settings.HockeyApp = new HockeyAppSettings
                    {
						AndroidKey = "HOCKEYAPP_ANDROID_KEY_CUSTOMER_INTEGRATION",
						IosKey = "HOCKEYAPP_IOS_KEY_CUSTOMER_INTEGRATION"
					};
					settings.Azure = new AzureSettings
                    {
						ClientId = "AZURE_CLIENT_ID_PREPRODUCTION",
						ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
						SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
						TenantName = "UamTenantPP",
						Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
					};
					settings.Api = new ApiSettings
                    {
						EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
						EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
                        EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
                        ApiKeyDevice = "API_KEY_PREPRODUCTION",
						ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
						CguParamDocType = "ToU",
						CguParamExtension = "_fragmenthtml"
					};
					settings.AD = new ADSettings
                    {
						Authority = "https://login.microsoftonline.com/cgutenant.example/",
						ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
						ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
						ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
					};
                    break;
                // Matches LandalinDev except for its HockeyApp keys, including CguTenantName.
                case Environment.CalberixPreProd:
					settings.HockeyApp = new HockeyAppSettings
                    {
						AndroidKey = "HOCKEYAPP_ANDROID_KEY_PREPROD",
						IosKey = "HOCKEYAPP_IOS_KEY_PREPROD"
					};
					settings.Azure = new AzureSettings
                    {
						ClientId = "AZURE_CLIENT_ID_PREPRODUCTION",
						ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
						SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
						TenantName = "UamTenantPP",
						CguTenantName = "cgutenant",
						Scopes = new[] { "https://uamtenantpp.example/security/access.full" }
					};
					settings.Api = new ApiSettings
                    {
						EndPointDataService = "https://api.pp-developer.calberix.example/servicecatalog/api/v2.0/",
						EndPointDevice = "https://api.pp-developer.calberix.example/devicemanagement/api/v1.0/",
						EndPointCGU = "https://api.pp-developer.calberix.example/termsandconditions/api/V1.0/",
						ApiKeyDevice = "API_KEY_PREPRODUCTION",
						ApiKeyDataService = "API_KEY_PREPRODUCTION",
						ApiKeyCgu = "API_KEY_PREPRODUCTION",
						CguParamDocType = "ToU",
						CguParamExtension = "_fragmenthtml"
					};
					settings.AD = new ADSettings
                    {
						Authority = "https://login.microsoftonline.com/cgutenant.example/",
						ApiAzureClientId = "AD_CLIENT_ID_PREPRODUCTION",
						ApiAzureClientSecret = "AD_CLIENT_SECRET_PREPRODUCTION",
						ResourceId = "AD_RESOURCE_ID_PREPRODUCTION"
					};
                    break;
                // The only case with the production Azure client id, tenant and scope, the
                // production Api host and keys, and the production AD client. The policy names and
                // the AD Authority are the same as in preproduction.
                case Environment.CalberixProduction:
					settings.HockeyApp = new HockeyAppSettings
                    {
						AndroidKey = "HOCKEYAPP_ANDROID_KEY_PRODUCTION",
						IosKey = "HOCKEYAPP_IOS_KEY_PRODUCTION"
					};
					settings.Azure = new AzureSettings
                    {
						ClientId = "AZURE_CLIENT_ID_PRODUCTION",
						ResetPasswordPolicy = "B2C_1_GreenUp-PasswordReset",
						SignInPolicy = "B2C_1_GreenUp-SignUporSignin",
						ProfilePolicy = "B2C_1_GreenUp-profile",
						TenantName = "UamTenantPRD",
						Scopes = new[] { "https://uamtenantprd.example/security/access.full" }
					};
					// Every endpoint ends in "/", and the override below keeps each path
					// unchanged.
					settings.Api = new ApiSettings
                    {
						EndPointDataService = "https://api.developer.calberix.example/servicecatalog/api/v2.0/",
						EndPointDevice = "https://api.developer.calberix.example/devicemanagement/api/v1.0/",
						EndPointCGU = "https://api.developer.calberix.example/termsandconditions/api/V1.0/",
						ApiKeyDevice = "API_KEY_PRODUCTION",
						ApiKeyDataService = "API_KEY_PRODUCTION",
						ApiKeyCgu = "API_KEY_PRODUCTION",
						CguParamDocType = "ToU",
						CguParamExtension = "_fragmenthtml"
					};
					settings.AD = new ADSettings
                    {
						Authority = "https://login.microsoftonline.com/cgutenant.example/",
						ApiAzureClientId = "AD_CLIENT_ID_PRODUCTION",
						ApiAzureClientSecret = "AD_CLIENT_SECRET_PRODUCTION",
						ResourceId = "AD_RESOURCE_ID_PRODUCTION"
					};
                    break;
                default:
                    // Thrown without a message or parameter name, so the stack trace is the only
                    // sign of which value failed.
                    throw new ArgumentOutOfRangeException();

            }

            // GREENUP_ELIOT_URL (e.g. http://127.0.0.1:5080/) sends the API and AD calls to that
            // server instead: only scheme, host and port change, each path keeps its trailing slash.
            string eliotUrl = System.Environment.GetEnvironmentVariable("GREENUP_ELIOT_URL");
            // An unset or empty variable leaves the settings as the switch produced them. A value
            // that is not an absolute URI makes new Uri throw UriFormatException, so Get fails
            // instead of returning the default endpoints.
            if (!string.IsNullOrEmpty(eliotUrl))
            {
                Uri server = new Uri(eliotUrl);
                Func<string, string> moved = url => new UriBuilder(url) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri.AbsoluteUri;
                // Only these four URLs move. The Azure and HockeyApp settings stay as the switch
                // set them.
                settings.Api.EndPointDataService = moved(settings.Api.EndPointDataService);
                settings.Api.EndPointDevice = moved(settings.Api.EndPointDevice);
                settings.Api.EndPointCGU = moved(settings.Api.EndPointCGU);
                settings.AD.Authority = moved(settings.AD.Authority);
            }

            return settings;
        }

        /// <summary>
        /// Holds the values that do not depend on Environment. The firmware version is fixed at
        /// major 1, minor 1, build 44 for every case.
        /// </summary>
        private AppSettings GenerateCommonSettings()
        {
            return new AppSettings
			{
				Translate = new TranslateExtensionSettings
				{
					ResourceId = "Landalin.Calberix.GreenUp.UI.Resources.Locations.GreenUpLoc"
				},
                Borne = new BorneSettings 
                {
                    BorneFirmwareVersion = new BorneFirmwareVersion
                    {
                        MajorVersion = 1,
                        MinorVersion = 1,
                        BuildVersion = 44
                    }
                }
            };
        }
    }
}
