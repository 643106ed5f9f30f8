/*
 * Value-type pair of a service core and a game config, without logic.
 */
using BraroNia.Services.Core;
using CoreKit.Config;

namespace BraroNia.Services.Accounts
{
    public struct AccountSdkConfig
    {
        public BraroNiaServiceCore Core { get; set; }
        public GameConfig Config { get; set; }
    }
}
