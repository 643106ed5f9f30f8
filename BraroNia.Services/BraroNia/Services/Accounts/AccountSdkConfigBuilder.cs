/*
 * Changes a GameConfig's distro settings through the builder's methods: password login and
 * register account type, which profile fields are required or disabled, and the complex password
 * check. The static Build creates a builder, runs a callback against it and returns the builder's
 * Config. Calls take effect in the order the callback makes them, so a later call overwrites
 * fields an earlier one set. For example, UsePasswordAuthAccountType(Email) followed by
 * DisableProfileFieldByPasswordAccountType(Email) leaves the email profile Disabled.
 */
using System;
using CoreKit.Config;

namespace BraroNia.Services.Accounts
{
    public class AccountSdkConfigBuilder
    {
        private readonly GameConfig Config;

        public AccountSdkConfigBuilder(GameConfig config)
        {
            Config = config;
        }

        public void UsePasswordAuthAccountType(PasswordAuthAccountType accountType)
        {
            // Only the grant type whose Type is "Password" is changed. If there is no such entry,
            // or it is not a PasswordAuthGrantType, the call changes nothing, and the profiles
            // stay as they were too.
            var grantType = Config.Distro.GrantTypes.Find(m => m.Type == "Password");

            if (grantType is PasswordAuthGrantType passwordGrantType)
            {
                passwordGrantType.AllowLogin = accountType;
                passwordGrantType.AllowRegister.AccountType = accountType;

                // Account types other than Email and Phone still set login and register, but
                // neither profile field is made Required.
                switch (accountType)
                {
                    case PasswordAuthAccountType.Email:
                        Config.Distro.Profiles.Email.Editable = EditableKind.Required;
                        break;
                    case PasswordAuthAccountType.Phone:
                        Config.Distro.Profiles.Phone.Editable = EditableKind.Required;
                        break;
                }
            }
        }

        public void DisableProfileFieldByPasswordAccountType(PasswordAuthAccountType accountType)
        {
            switch (accountType)
            {
                case PasswordAuthAccountType.Email:
                    Config.Distro.Profiles.Email.Editable = EditableKind.Disabled;
                    break;
                case PasswordAuthAccountType.Phone:
                    Config.Distro.Profiles.Phone.Editable = EditableKind.Disabled;
                    break;
            }
        }

        public void UseComplexPasswordCheck(bool useComplexPasswordCheck)
        {
            Config.Distro.AdditionalRules.UseComplexPasswordCheck = useComplexPasswordCheck;
        }

        private AccountSdkConfigBuilder Run(Action<AccountSdkConfigBuilder> configure)
        {
            configure(this);

            return this;
        }

        /// <summary>
        /// Runs configure once against a builder over config.
        /// </summary>
        public static GameConfig Build(GameConfig config, Action<AccountSdkConfigBuilder> configure)
        {
            return new AccountSdkConfigBuilder(config).Run(configure).Config;
        }

    }

}
