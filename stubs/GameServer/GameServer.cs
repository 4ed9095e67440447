// Stands in for the game server: one HttpListener on 127.0.0.1 answers every path the client builds
// (comm, mgr, game and profile hosts alike), keeps accounts and characters in memory, and serves the
// patch list, the event list and the packages Data.tt.bytes and Item.tt.bytes, built at start.
// Run: dotnet run --project stubs/GameServer -- --port N   (from the folder that holds Resources/)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

public partial class GameServer
{
	// The keys the client passes: pre-session requests are encrypted with the first (PFWebSendAuth),
	// and the session key in the token reply with the second (PFWebRecv.TokenLoginSuccess).
	const string DEFAULT_KEY = "REPLACE_WITH_32_CHAR_DEFAULT_KEY";
	const string GLOBAL_KEY = "YOUR_GLOBAL_AES_KEY";
	static readonly HashSet<string> g_setDefaultKey = new HashSet<string>
		{ "version", "pushlist", "token", "ucauth", "ucauthcbt", "ppsauth", "ppsauthcbt", "uccreateaccountcbt", "chkpatch", "loginout" };

	public class Account { public string strPassword, strAccountIndex, strCharIndex; }
	public class Place { public int nItemIndex, nId, nX, nY, nDir; }
	public class Worker { public int nGrade, nType, nColor, nGender, nMastery; public int[] nSkills = new int[5]; }
	public partial class Character
	{
		public string strNick, strAttendDate = "null", strDailyDate = "null";
		public int nMoney, nCash, nAP, nSlots, nAttend, nPeople, nDailyFood;
		public List<Place> listPlace = new List<Place>();
		public List<Worker> listWorker = new List<Worker>();
		public Dictionary<int, int> hashInven = new Dictionary<int, int>();
		public Dictionary<int, int> hashFood = new Dictionary<int, int>();
	}

	public Character starter;
	readonly int m_nPort;
	readonly string m_strURL;
	readonly string m_strUpdate;		// Resources/Xml/Update: the tables
	readonly HttpListener m_listener = new HttpListener();
	readonly Dictionary<string, Func<Dictionary<string, string>, string>> m_hashHandler = new Dictionary<string, Func<Dictionary<string, string>, string>>();
	readonly Dictionary<string, byte[]> m_hashFile = new Dictionary<string, byte[]>();
	readonly Dictionary<string, string> m_hashKey = new Dictionary<string, string>();
	readonly Dictionary<string, Account> m_hashAccount = new Dictionary<string, Account>();
	readonly Dictionary<string, Character> m_hashChar = new Dictionary<string, Character>();

	public static void Main(string[] args)
	{
		int nPort = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
		Start(nPort, "Resources");
		Console.WriteLine("GameServer on http://127.0.0.1:" + nPort);
		Thread.Sleep(Timeout.Infinite);
	}

	public static GameServer Start(int nPort, string strResources)
	{
		GameServer server = new GameServer(nPort, strResources);
		server.m_listener.Start();
		new Thread(server._Run) { IsBackground = true }.Start();
		return server;
	}

	GameServer(int nPort, string strResources)
	{
		m_nPort = nPort;
		m_strURL = "http://127.0.0.1:" + nPort;
		m_listener.Prefixes.Add(m_strURL + "/");

		m_strUpdate = Path.Combine(strResources, "Xml", "Update");
		starter = _Starter();
		_BuildPackages(m_strUpdate);
		_LoadPrices(Path.Combine(m_strUpdate, "Item.xml"));
		_AddHandlers();
	}

	void _Run()
	{
		while (true)
		{
			HttpListenerContext ctx = m_listener.GetContext();
			string strName = ctx.Request.Url.AbsolutePath.Split('/').Last();
			byte[] reply;
			try
			{
				if ("GET" == ctx.Request.HttpMethod)
				{
					// The patch list, the event list and the packages; a profile image once uploaded (else 404).
					if (!m_hashFile.TryGetValue(strName, out reply))
						ctx.Response.StatusCode = 404;
				}
				else if (ctx.Request.ContentType.StartsWith("multipart/"))
					reply = Encoding.UTF8.GetBytes(_Upload(ctx.Request));
				else
				{
					string strBody = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					Dictionary<string, string> form = _Form(strBody);
					// v is the url-encoded inner form, AES-encrypted with the default key or with the
					// session key given to this account id by the token request.
					string strKey = g_setDefaultKey.Contains(strName) ? DEFAULT_KEY : m_hashKey.GetValueOrDefault(form.GetValueOrDefault("id", ""));
					if (form.ContainsKey("v") && null != strKey)
					{
						foreach (KeyValuePair<string, string> pair in _Form(SIXCrypt.AES_decrypt(form["v"], strKey)))
							form[pair.Key] = pair.Value;
					}
					Func<Dictionary<string, string>, string> handler;
					reply = Encoding.UTF8.GetBytes(m_hashHandler.TryGetValue(strName, out handler) ? handler(form) : Reply(101));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(strName + ": " + e);
				ctx.Response.StatusCode = 500;
				reply = null;
			}
			Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + ctx.Response.StatusCode);
			if (null != reply)
				ctx.Response.OutputStream.Write(reply);
			ctx.Response.Close();
		}
	}

	static Dictionary<string, string> _Form(string strForm)
	{
		NameValueCollection collection = HttpUtility.ParseQueryString(strForm);
		return collection.AllKeys.Where(k => null != k).ToDictionary(k => k, k => collection[k]);
	}

	/// <summary>The reply form PFXmlWebRecv reads: explicit close tags, UTC date, v1..vN.</summary>
	static string Reply(int nResult, int nAmount = 0, params object[] values)
	{
		StringBuilder sb = new StringBuilder("<GameInfo><result>" + nResult + "</result><date>" + Now() + "</date><nAmount>" + nAmount + "</nAmount>");
		for (int i = 0; i < values.Length; ++i)
			sb.Append("<v" + (i + 1) + ">" + values[i] + "</v" + (i + 1) + ">");
		return sb.Append("</GameInfo>").ToString();
	}

	static string Now()
	{
		return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	Character _Char(Dictionary<string, string> form)
	{
		return m_hashChar.GetValueOrDefault(form["charidx"]);
	}

	/// <summary>A new character as starter.xml describes it.</summary>
	static Character _Starter()
	{
		XElement xStarter = XElement.Load(Path.Combine(AppContext.BaseDirectory, "starter.xml"));
		Character c = new Character { nMoney = (int)xStarter.Attribute("money"), nCash = (int)xStarter.Attribute("cash"), nAP = (int)xStarter.Attribute("ap"), nSlots = (int)xStarter.Attribute("slots") };
		foreach (XElement x in xStarter.Elements("Place"))
			c.listPlace.Add(new Place { nItemIndex = (int)x.Attribute("itemidx"), nId = (int)x.Attribute("itemid"), nX = (int)x.Attribute("x"), nY = (int)x.Attribute("y"), nDir = (int)x.Attribute("dir") });
		foreach (XElement x in xStarter.Elements("Food"))
			c.hashFood[(int)x.Attribute("id")] = (int)x.Attribute("amount");
		foreach (XElement x in xStarter.Elements("Inven"))
			c.hashInven[(int)x.Attribute("id")] = (int)x.Attribute("amount");
		foreach (XElement x in xStarter.Elements("Worker"))
			c.listWorker.Add(new Worker { nGrade = (int)x.Attribute("grade"), nType = (int)x.Attribute("type"), nColor = (int)x.Attribute("color"), nGender = (int)x.Attribute("gender"), nMastery = (int)x.Attribute("mastery"), nSkills = new[] { (int)x.Attribute("skill"), 0, 0, 0, 0 } });
		// A period interior is granted into storage and lasts its days from the character's start.
		foreach (XElement x in xStarter.Elements("Period"))
			c.listPeriodInterior.Add(new PeriodInterior { strIndex = (c.listPeriodInterior.Count + 1).ToString(), nItemID = (int)x.Attribute("itemid"), strDate = DateTime.UtcNow.AddDays((double)x.Attribute("days")).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) });
		return c;
	}

	Account _Account(string strID, string strPassword)
	{
		int n = m_hashAccount.Count + 1;
		return m_hashAccount[strID] = new Account { strPassword = strPassword, strAccountIndex = (1000 + n).ToString(), strCharIndex = (5000 + n).ToString() };
	}

	void _AddHandlers()
	{
		// Sign-in (comm and mgr hosts).
		m_hashHandler["version"] = f => Reply(101, 0, "1.0", 0, "", m_strURL + "/PatchList.xml", m_strURL + "/EventList.xml");
		m_hashHandler["ucauth"] = f => Reply(101, 0, f["id"]);		// the SDK's session id is the account id
		m_hashHandler["token"] = f =>
		{
			string strKey = m_hashKey[f["id"]] = Guid.NewGuid().ToString("N");
			return Reply(101, 0, SIXCrypt.AES_encrypt(strKey, GLOBAL_KEY));
		};
		m_hashHandler["iddupcheck"] = f => Reply(m_hashAccount.ContainsKey(f["id"]) ? 301 : 101);
		m_hashHandler["createaccount"] = f =>
		{
			if (m_hashAccount.ContainsKey(f["id"]))
				return Reply(301);
			return Reply(101, 0, f["id"], _Account(f["id"], f["password"]).strAccountIndex);
		};
		m_hashHandler["login"] = f =>
		{
			Account account = m_hashAccount.GetValueOrDefault(f["id"]);
			if (null == account || account.strPassword != f["password"])
				return Reply(301);
			return Reply(101, 2, account.strAccountIndex, account.strCharIndex);
		};
		m_hashHandler["uclogin"] = f =>
		{
			Account account = m_hashAccount.GetValueOrDefault(f["id"]) ?? _Account(f["id"], null);
			return Reply(101, 2, account.strAccountIndex, account.strCharIndex);
		};
		m_hashHandler["selectsvr"] = f => "{\"ip\":\"127.0.0.1\",\"port\":" + m_nPort + "}";

		// The character (game host).
		m_hashHandler["createchar"] = f =>
		{
			if (!m_hashChar.ContainsKey(f["charidx"]))
			{
				Character c = m_hashChar[f["charidx"]] = _Starter();
				c.strNick = f["id"];
			}
			return Reply(101);
		};
		m_hashHandler["charinfo"] = f =>
		{
			Character c = _Char(f);
			if (null == c)
				return Reply(301);		// no character yet: the client sends createchar
			return Reply(101, 0, f["charidx"], c.nExp, c.nPeople, c.nAP, c.nSP, c.nMoney, c.nCash, c.nDailyFood, c.strDailyDate, c.strEmployDate, c.nHelp, c.nSlots, c.strNick, c.strAttendDate, c.nAttend, c.nReview, 0, 0, 0, 0, c.nIncAmount, c.nRecommend);
		};
		m_hashHandler["attend"] = f =>
		{
			Character c = _Char(f);
			c.strAttendDate = Now();
			return Reply(101, 0, ++c.nAttend);
		};
		m_hashHandler["gettime"] = f => Reply(101, 0, Now());
		m_hashHandler["interiorinfo"] = f =>
		{
			List<Place> list = _Char(f).listPlace;
			return Reply(101, list.Count, list.SelectMany(p => new object[] { p.nItemIndex, p.nId, p.nX, p.nY, p.nDir }).ToArray());
		};
		// Two values per item or food: item or material id, amount.
		m_hashHandler["interiorinveninfo"] = f => _Amounts(_Char(f).hashInven);
		m_hashHandler["foodinveninfo"] = f => _Amounts(_Char(f).hashFood);
		// Ten values per worker: grade, type, color, gender, mastery and five skills.
		m_hashHandler["npcinfo"] = f =>
		{
			List<Worker> list = _Char(f).listWorker;
			return Reply(101, list.Count, list.SelectMany(w => new object[] { w.nGrade, w.nType, w.nColor, w.nGender, w.nMastery }.Concat(w.nSkills.Cast<object>())).ToArray());
		};
		// The day's food and the time the client last made up for (charinfo's daily values, from
		// which PFData makes up for the time away on the next start).
		m_hashHandler["todayfood"] = f => _Action(f, c =>
		{
			c.nPeople = int.Parse(f["people"]);
			c.nDailyFood = int.Parse(f["foodid"]);
			c.strDailyDate = f["datetime"];
			for (int i = 0; i < 3; ++i)
				c.arrayDaily[i] = new[] { _Int(f, g_strDaily[i] + "dailyquestid"), 0, 0, 0 };
		});
		m_hashHandler["charupdate"] = f => _Action(f, c =>
		{
			c.strDailyDate = f["datetime"];
			c.nAP = int.Parse(f["action"]);
		});
		m_hashHandler["updatetodaydatetime"] = f => _Action(f, c => c.strDailyDate = f["datetime"]);

		// Interior changes a later interiorinfo must show.
		m_hashHandler["buyinterior"] = f => _Action(f, c => c.listPlace.Add(_Place(f)));
		m_hashHandler["movetofield"] = f => _Action(f, c =>
		{
			c.hashInven[int.Parse(f["itemid"])] = c.hashInven.GetValueOrDefault(int.Parse(f["itemid"])) - 1;
			c.listPlace.Add(_Place(f));
		});
		m_hashHandler["movetodeposit"] = f => _Action(f, c =>
		{
			c.listPlace.RemoveAll(p => p.nItemIndex == int.Parse(f["itemidx"]));
			c.hashInven[int.Parse(f["itemid"])] = c.hashInven.GetValueOrDefault(int.Parse(f["itemid"])) + 1;
		});
		m_hashHandler["interiorupdateindex"] = f => _Action(f, c =>
		{
			Place place = c.listPlace.First(p => p.nItemIndex == int.Parse(f["itemidx"]));
			place.nX = int.Parse(f["x"]);
			place.nY = int.Parse(f["y"]);
			place.nDir = int.Parse(f["dir"]);
		});
		_AddItemShopHandlers();
		_AddFoodShopHandlers();
		_AddQuestHandlers();
		_AddCookHandlers();
		_AddServeHandlers();
		_AddInteriorHandlers();
		_AddGardenHandlers();
		_AddStaffHandlers();
		_AddMailHandlers();
		_AddFriendHandlers();
	}

	string _Action(Dictionary<string, string> form, Action<Character> action)
	{
		Character c = _Char(form);
		action(c);
		// Requests that carry the player's money, cash, social, help and like points send the totals after the action.
		if (form.ContainsKey("money"))
			c.nMoney = int.Parse(form["money"]);
		if (form.ContainsKey("cash"))
			c.nCash = int.Parse(form["cash"]);
		if (form.ContainsKey("socialpoint") || form.ContainsKey("social"))
			c.nSP = int.Parse(form.ContainsKey("socialpoint") ? form["socialpoint"] : form["social"]);
		if (form.ContainsKey("helppoint"))
			c.nHelp = int.Parse(form["helppoint"]);
		if (form.ContainsKey("recommendpoint"))
			c.nRecommend = int.Parse(form["recommendpoint"]);
		return Reply(101);
	}

	static string _Amounts(Dictionary<int, int> hash)
	{
		List<KeyValuePair<int, int>> list = hash.Where(p => 0 < p.Value).ToList();
		return Reply(101, list.Count, list.SelectMany(p => new object[] { p.Key, p.Value }).ToArray());
	}

	static Place _Place(Dictionary<string, string> form)
	{
		return new Place { nItemIndex = int.Parse(form["itemidx"]), nId = int.Parse(form["itemid"]), nX = int.Parse(form["x"]), nY = int.Parse(form["y"]), nDir = int.Parse(form["dir"]) };
	}

	// ---------------------------------------------------------------------------------------------
	// Packages, in the form EVDAZOPackage reads: int version, int encryption, int count; count entries
	// of a 256-byte name (each byte XOR 155, ended by 0), int offset, int size; then the data.

	void _BuildPackages(string strUpdate)
	{
		string[] files = Directory.Exists(strUpdate) ? Directory.GetFiles(strUpdate, "*.xml") : new string[0];
		// The version grows when the tables or this program change, so the client fetches the packages again.
		DateTime dateNewest = files.Select(s => File.GetLastWriteTimeUtc(s)).Append(File.GetLastWriteTimeUtc(typeof(GameServer).Assembly.Location)).Max();
		int nVersion = (int)(dateNewest - DateTime.UnixEpoch).TotalSeconds;

		Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
		foreach (string strFile in files)
			data["Xml/Update/" + Path.GetFileName(strFile)] = File.ReadAllBytes(strFile);

		m_hashFile["Data.tt.bytes"] = _Package(nVersion, data);
		m_hashFile["Item.tt.bytes"] = _Package(nVersion, _ItemEntries(files.FirstOrDefault(s => "Item.xml" == Path.GetFileName(s))));
		m_hashFile["PatchList.xml"] = Encoding.UTF8.GetBytes("<PatchList>" + string.Concat(new[] { "Data.tt.bytes", "Item.tt.bytes" }.Select(s =>
			"<File><Version>" + nVersion + "</Version><URL>" + m_strURL + "/" + s + "</URL><FileSize>" + m_hashFile[s].Length + "</FileSize></File>")) + "</PatchList>");
	}

	static byte[] _Package(int nVersion, Dictionary<string, byte[]> entries)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		bw.Write(nVersion);
		bw.Write(0);		// GCompress.E_COMPRESS.None: entries are stored as they are
		bw.Write(entries.Count);
		int nOffset = 12 + 264 * entries.Count;
		foreach (KeyValuePair<string, byte[]> pair in entries)
		{
			byte[] szName = new byte[256];
			Encoding.UTF8.GetBytes(pair.Key).CopyTo(szName, 0);
			for (int i = 0; i < szName.Length; ++i)
				szName[i] ^= 155;
			bw.Write(szName);
			bw.Write(nOffset);
			bw.Write(pair.Value.Length);
			nOffset += pair.Value.Length;
		}
		foreach (byte[] value in entries.Values)
			bw.Write(value);
		return ms.ToArray();
	}

	/// <summary>
	/// What the item code asks Item.tt.bytes for: for each item of that package its view
	/// Item/(folder)/(id) and its textures Texture/Item/(folder)/(sprite).png (EVDAZOMap._LoadObject,
	/// PFMgrInterior.AddMap, the shop icons by szImage), the fixed masks and the wall corner
	/// (PFLoadingWeb), and Texture/TextureInfo with a full collision map for every sprite, so a tap
	/// anywhere on a placed item hits it (EVDAZOLayerImage.IsCollision).
	/// </summary>
	static Dictionary<string, byte[]> _ItemEntries(string strItemXml)
	{
		const int SIZE = 128;
		byte[] png = _Png(SIZE, SIZE);
		Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
		Action<string> addTexture = s => entries["Texture/" + s + ".png"] = png;

		foreach (string s in new[] { "Item/Chair/x", "Mask/M_FloorEdit", "Mask/M_WallEdit", "Mask/M_WallDefault", "Mask/M_Door0", "Mask/M_Door1", "Mask/M_Door2", "Mask/M_Door3", "Mask/M_Door4", "Item/Wall/WallCorner" })
			addTexture(s);
		entries["Item/Wall/WallCorner"] = _Prefab("WallCorner", 1, "WallCorner", "WallCorner");

		IEnumerable<XElement> items = null == strItemXml ? new XElement[0] : XElement.Load(strItemXml).Elements("Item");
		foreach (XElement x in items.Where(x => "Item.tt.bytes".Equals(((string)x.Element("szPackage"))?.Trim(), StringComparison.OrdinalIgnoreCase)))
		{
			int nId = (int)x.Element("dwItemID"), nType = (int)x.Element("nType"), nMask = (int?)x.Element("dwMaskID") ?? 0;
			string strFolder = _Folder(nType), strImage = ((string)x.Element("szImage") ?? "").Trim();
			if (null == strFolder)
				continue;
			// The view: chairs are sprites of two directions (id_0_000, id_1_000), walls mask images,
			// everything else a plain image named by the id (PFMgrInterior.AddMap, EVDAZOMap.Add*).
			entries[strFolder + "/" + nId] = 14 == nType ? _PotsPrefab(nId) : _Prefab(nId.ToString(), 1 == nType ? 0 : 4 == nType ? 1 : 3, nId.ToString(), 0 == nMask ? "" : nMask.ToString());
			if (1 == nType)
			{
				addTexture(strFolder + "/" + nId + "_0_000");
				addTexture(strFolder + "/" + nId + "_1_000");
			}
			else
				addTexture(strFolder + "/" + nId);
			if (14 == nType)
			{
				addTexture(strFolder + "/" + nId + "_0_0");
				addTexture(strFolder + "/" + nId + "_1_0");
			}
			if (5 == nType)
				addTexture("Mask/M_" + nId / 10 * 10);
			if (0 != nMask)
				addTexture(strFolder + "/" + nMask);
			if ("" != strImage)
				addTexture(strFolder + "/" + strImage);
		}

		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		List<string> listSprite = entries.Keys.Where(s => s.StartsWith("Texture/")).ToList();
		bw.Write(listSprite.Count);
		foreach (string s in listSprite)
		{
			bw.Write(Path.GetFileNameWithoutExtension(s));
			bw.Write(0f); bw.Write(0f); bw.Write(0f); bw.Write(0f);		// padding
			bw.Write(SIZE / 4f); bw.Write(SIZE / 4f);						// one collision cell per 4 pixels
			bw.Write(SIZE * SIZE / 16 / 8);
			bw.Write(Enumerable.Repeat((byte)0xFF, SIZE * SIZE / 16 / 8).ToArray());
		}
		entries["Texture/TextureInfo.bytes"] = ms.ToArray();
		return entries;
	}

	/// <summary>The folder of an item type (PFXmlItem.GetPath); null for types with no view.</summary>
	static string _Folder(int nType)
	{
		string[] folders = { null, "Chair", "Table", "Floor", "Wall", "Door", "Tool", "FloorDeco", "WallDeco", "FoodTable", "Roof", null,
			"2OutdoorWall", "2OutdoorFloor", "2OutdoorPlantPot", null, "2OutdoorDeco", "2OutdoorFence", "2IndoorWall", "2IndoorFloor" };
		return nType < folders.Length && null != folders[nType] ? "Item/" + folders[nType] : null;
	}

	/// <summary>
	/// One object in the byte form EVDAZOPrefab2Package.Data2GameObject reads: parent (-1 for the root),
	/// name, layer, position, rotation, scale, the layer type (0 sprite, 1 mask, 3 image) and its fields,
	/// and no children.
	/// </summary>
	static byte[] _Prefab(string strName, int nType, string strSprite, string strMask, int nParent = -1, float fX = 0, float fY = 0)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		Action<string> writeString = s => { byte[] b = Encoding.UTF8.GetBytes(s); bw.Write(b.Length); bw.Write(b); };
		bw.Write(nParent);
		writeString(strName);
		bw.Write(0);
		foreach (float f in new float[] { fX, fY, 0, 0, 0, 0, 1, 1, 1 })
			bw.Write(f);
		bw.Write(nType);
		bw.Write(0);									// depth
		bw.Write(255); bw.Write(255); bw.Write(255); bw.Write(255);	// color
		bw.Write(4); bw.Write(-0.5f); bw.Write(0.5f);	// pivot Center and its offset
		bw.Write(1 == nType ? 2 : 0);					// shader: Mask for mask images, else Normal
		writeString(strSprite);							// the sprite, or a sprite's format name
		if (0 == nType)
		{
			bw.Write(2);								// directions
			bw.Write(1);								// one motion: frames 0..0, loop, one delay
			bw.Write(0); bw.Write(0); bw.Write(0); bw.Write(1); bw.Write(1); bw.Write(0.1f);
		}
		else
		{
			if (1 == nType)
				writeString(strMask);
			bw.Write(0);								// flip
		}
		bw.Write(0);									// children
		return ms.ToArray();
	}

	/// <summary>A plain white RGBA PNG (what Texture2D.LoadImage decodes).</summary>
	static byte[] _Png(int nWidth, int nHeight)
	{
		byte[] raw = new byte[(nWidth * 4 + 1) * nHeight];
		for (int i = 0; i < raw.Length; ++i)
			raw[i] = (byte)(0 == i % (nWidth * 4 + 1) ? 0 : 255);	// filter byte 0 at each row's start
		MemoryStream compressed = new MemoryStream();
		using (ZLibStream zs = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			zs.Write(raw);

		MemoryStream ms = new MemoryStream();
		ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] ihdr = new byte[13];
		ihdr[2] = (byte)(nWidth >> 8); ihdr[3] = (byte)nWidth;
		ihdr[6] = (byte)(nHeight >> 8); ihdr[7] = (byte)nHeight;
		ihdr[8] = 8; ihdr[9] = 6;		// 8 bits, RGBA
		foreach ((string strType, byte[] data) in new[] { ("IHDR", ihdr), ("IDAT", compressed.ToArray()), ("IEND", new byte[0]) })
		{
			byte[] chunk = Encoding.ASCII.GetBytes(strType).Concat(data).ToArray();
			uint nCrc = 0xFFFFFFFF;
			foreach (byte b in chunk)
			{
				nCrc ^= b;
				for (int k = 0; k < 8; ++k)
					nCrc = (nCrc >> 1) ^ (0xEDB88320 & (0u - (nCrc & 1)));
			}
			ms.Write(_BigEndian((uint)data.Length));
			ms.Write(chunk);
			ms.Write(_BigEndian(~nCrc));
		}
		return ms.ToArray();
	}

	static byte[] _BigEndian(uint n)
	{
		return new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
	}
}
