using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class SdkTests
{
	// Package entries are read back through GCompress.Load; LZF must shrink what repeats and
	// give back every byte.
	[Fact]
	public void GCompressRoundTripsThroughLzf()
	{
		byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("<Item id=\"12\" name=\"Pizza\"/>\n", 200)));
		byte[] saved = GCompress.Save(data);
		Assert.InRange(BitConverter.ToInt32(saved, 4), 1, data.Length / 4);
		Assert.Equal(data, GCompress.Load(saved));
	}
}

[Collection("Player")]
public class SdkBillingTests : IDisposable
{
	public SdkBillingTests() { Player.Reset(); }
	public void Dispose() { Player.Reset(); }

	// Nobody pays: a Google purchase ends in the failed event, and the game's listener takes its
	// wait dialog down instead of reporting a purchase to the server.
	[Fact]
	public void GooglePurchaseEndsUnpaidInTheGamesListener()
	{
		GameObject wait = PFUIDataMgr.dlgWaitState.gameObject;
		wait.SetActive(true);
		new GameObject("[GoogleIABEventListener]").AddComponent<GoogleIABEventListener>();
		GoogleIAB.purchaseProduct("com.example.pizza.10");
		Assert.False(wait.activeSelf);
		Assert.Empty(Player.Errors);
	}
}
