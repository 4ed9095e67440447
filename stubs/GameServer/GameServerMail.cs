// Stands in for the game server's mail box and what fills it, as events.xml sets it: the mails a
// character holds until they are taken or expire, a coupon code's gift (once for each character), the
// gifts for a share and a push event, the event list (its pictures and sale events), nickname changes
// (a name another character holds is refused), the profile photo upload (served back as
// Profile/<charidx>.jpg) and the review's cash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

public partial class GameServer
{
	public class Mail { public string strIndex, strDate; public int nItemID, nAmount; }

	int m_nMail;

	public partial class Character
	{
		public List<Mail> listMail = new List<Mail>();
		public HashSet<string> setCoupon = new HashSet<string>();
		public int nReview;		// 1 once the review is written (charinfo)
	}

	void _AddMailHandlers()
	{
		XElement xEvents = XElement.Load(Path.Combine(AppContext.BaseDirectory, "events.xml"));
		int nMailDays = (int)xEvents.Attribute("mailDays");
		// A gift of events.xml goes into the character's mail box, sent by nobody ("0"), as a normal mail (type 0).
		Action<Character, XElement> send = (c, x) => c.listMail.Add(new Mail { strIndex = (++m_nMail).ToString(), nItemID = (int)x.Attribute("itemid"), nAmount = (int)x.Attribute("amount"),
			strDate = DateTime.UtcNow.AddDays(nMailDays).ToString("yyyy-MM-dd HH:mm:ss") });

		// Six values per mail: index, sender index, item id, amount, expiry time, type.
		m_hashHandler["mailinfo"] = f =>
		{
			List<Mail> list = _Char(f).listMail;
			list.RemoveAll(m => string.CompareOrdinal(m.strDate, Now()) < 0);
			return Reply(101, list.Count, list.SelectMany(m => new object[] { m.strIndex, 0, m.nItemID, m.nAmount, m.strDate, 0 }).ToArray());
		};
		// A mail taken: an item or ingredient's new amount, or the money and cash totals after it.
		m_hashHandler["getmail"] = f => _Action(f, c =>
		{
			c.listMail.RemoveAll(m => m.strIndex == f["mailidx"]);
			if ("0" != f["itemid"])
				c.hashInven[int.Parse(f["itemid"])] = int.Parse(f["amount"]);
			if ("0" != f["materialid"])
				c.hashFood[int.Parse(f["materialid"])] = int.Parse(f["amount"]);
		});
		m_hashHandler["couponreward"] = f =>
		{
			XElement xCoupon = xEvents.Elements("Coupon").FirstOrDefault(x => (string)x.Attribute("code") == f["coupon"]);
			if (null == xCoupon || !_Char(f).setCoupon.Add(f["coupon"]))
				return Reply(301);
			return _Action(f, c => send(c, xCoupon));
		};
		m_hashHandler["share"] = f => _Action(f, c => send(c, xEvents.Element("Share")));
		m_hashHandler["pushevent"] = f => _Action(f, c => send(c, xEvents.Element("PushEvent")));
		m_hashHandler["updatereview"] = f => _Action(f, c => c.nReview = 1);

		m_hashHandler["nickupdate"] = f =>
		{
			if (m_hashChar.Values.Any(c => c != _Char(f) && c.strNick == f["nickname"]))
				return Reply(301);		// another character's
			return _Action(f, c => c.strNick = f["nickname"]);
		};

		// The event list: its pictures (blank placeholders) and, in eventlist, the sale events as JSON.
		StringBuilder sb = new StringBuilder("<EventList>");
		foreach (XElement x in xEvents.Elements("Event"))
		{
			m_hashFile[(string)x.Attribute("image")] = _Png(64, 64);
			sb.Append("<Event><Image>" + m_strURL + "/" + (string)x.Attribute("image") + "</Image></Event>");
		}
		m_hashFile["EventList.xml"] = Encoding.UTF8.GetBytes(sb.Append("</EventList>").ToString());
		DateTime dateBegin = DateTime.UtcNow;
		string strSales = "{" + string.Join(",", xEvents.Elements("Sale").Select(x => "\"" + (string)x.Attribute("type") + "\":{\"begin\":\"" + dateBegin.ToString("yyyy-MM-dd HH:mm:ss")
			+ "\",\"end\":\"" + dateBegin.AddDays((int)x.Attribute("days")).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"rate\":\"" + (string)x.Attribute("rate") + "\"}")) + "}";
		m_hashHandler["eventlist"] = f => Reply(101, 0, strSales);
	}

	/// <summary>The profile photo upload (multipart, unencrypted): the file "imgs" is kept under its name, (charidx).jpg.</summary>
	string _Upload(HttpListenerRequest request)
	{
		MemoryStream ms = new MemoryStream();
		request.InputStream.CopyTo(ms);
		string strBody = Encoding.Latin1.GetString(ms.ToArray());
		string strBoundary = "--" + request.ContentType.Split("boundary=")[1].Trim('"');
		foreach (string strPart in strBody.Split(strBoundary))
		{
			int nHead = strPart.IndexOf("\r\n\r\n");
			int nName = strPart.IndexOf("name=\"imgs\"; filename=\"");
			if (0 > nHead || 0 > nName || nName > nHead)
				continue;
			string strFile = strPart.Substring(nName + 23, strPart.IndexOf('"', nName + 23) - nName - 23);
			m_hashFile[strFile] = Encoding.Latin1.GetBytes(strPart.Substring(nHead + 4, strPart.Length - nHead - 6));
			return Reply(101);
		}
		return Reply(301);
	}
}
