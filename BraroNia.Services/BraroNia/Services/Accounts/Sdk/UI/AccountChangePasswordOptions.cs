using CoreKit.Config;

namespace BraroNia.Services.Accounts.Sdk.UI
{
	/// <summary>
	/// The existing comments give email or phone as the account type. PhoneCode goes with a phone
	/// Account.
	/// </summary>
	public class AccountChangePasswordOptions
	{
		/// <summary>
		/// 账户
		/// </summary>
		public string	Account { get; set; }
		/// <summary>
		/// 账户类型
		/// - 邮箱<br></br>
		/// - 手机
		/// </summary>
		public UniversalSdkType AccountType { get; set; }

		/// <summary>
		/// 手机号码区号码
		/// </summary>
		public string PhoneCode { get; set; }
	}

}
