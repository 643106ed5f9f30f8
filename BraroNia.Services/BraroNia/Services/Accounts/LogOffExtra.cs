/*
 * Plain holder of two strings, Extra and State, without logic.
 */
namespace BraroNia.Services.Accounts
{
    public class LogOffExtra
    {
        public string Extra { get; set; }
        public string State { get; set; }
    }
}
