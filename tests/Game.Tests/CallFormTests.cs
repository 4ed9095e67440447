using Xunit;

// Rules carried by the short call forms that the game's callers use.
[Collection("Player")]
public class CallFormTests
{
	// Rewards, mail and sales call UpdateMoney with the amount alone: it adds to the money as the
	// long form does, and a loss stops at 0.
	[Fact]
	public void OneArgumentUpdateMoneyAddsToMoney()
	{
		PFMgrUser user = new PFMgrUser();
		user.money = 500;
		user.UpdateMoney(250);
		Assert.Equal(750, user.money);
		user.UpdateMoney(-1000);
		Assert.Equal(0, user.money);
	}

	// An action-point item used from the inventory calls UpdateAP with the amount alone; an item
	// grant applies in full, past the max.
	[Fact]
	public void OneArgumentUpdateAPFromAnItemPassesTheMax()
	{
		PFMgrUser user = new PFMgrUser();
		user.maxap = 10;
		user.ap = 9;
		user.UpdateAP(3);
		Assert.Equal(12, user.ap);
	}
}
