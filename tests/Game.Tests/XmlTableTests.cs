using Xunit;

// The data tables' parsers: each value comes from its own column.
public class XmlTableTests
{
	[Fact]
	public void ColorAnimationReadsTheDestinationAlphaFromItsColumn()
	{
		PFXmlAniColor xml = new PFXmlAniColor();
		Assert.True(xml.LoadString("<AniColors><AniColor><nAnimationID>7</nAnimationID><nDstColorR>1</nDstColorR>"
			+ "<nDstColorA>0.5</nDstColorA></AniColor></AniColors>", "AniColors/AniColor"));
		S_AniColor st;
		Assert.True(xml.GetData(7, out st));
		Assert.Equal(1f, st.cDstColor.r);
		Assert.Equal(0.5f, st.cDstColor.a);
	}
}
