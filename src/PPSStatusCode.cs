public class PPSStatusCode
{
	/// <summary>
	/// Only the init callback compares against SUCCESS; login and payment use SUCCESSLOGIN and
	/// SUCCESSPAYMENT.
	/// </summary>
	public const int SUCCESS = 10; //初始化SDK，获取excode参数成功    充值接口回调表示调起支付界面成功    支付成功     登录成功
	public const int SUCCESSLOGIN = 1; //登陆成功
	public const int INIT_FAIL = 9; 	//初始化SDK失败
	public const int NO_GAME_ID = 7; 	//游戏ID为空
	public const int NO_CHANNEL_ID = 8; 	//渠道ID为空
	public const int PAY_FAIL = 6; 	//支付失败
	public const int PAY_ROLEID_FAIL = 5; 	//角色ID不存在
	public const int SERVER_ID_FAIL = 4; 	//没有选服
	public const int PAY_ERROR = 3; 	//支付出错
	public const int SUCCESSPAYMENT = 2; 	//支付成功（仅在支付界面部分支付渠道返回）
	public const int SDK_EXIT = -500; 	//sdk退出
}
