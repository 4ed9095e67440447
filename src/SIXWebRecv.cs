/*
 * Gives response handlers typed reads from decoded result dictionaries. Values come either in
 * plain form, where the key maps straight to a value, or in DynamoDB attribute form, where the key
 * maps to a dictionary holding an "N" or "S" entry. Each getter accepts several boxed types,
 * converts them, and returns a default when the key is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SIXWebRecv
{
	public enum E_RESULT
	{
		Failed = 0,
		Success,
		Request,
		Unknown,
		Total
	};

	protected SIXWebXmlRecv	m_xmlRecv = new SIXWebXmlRecv();

	/// <summary>
	/// Handles a string through SIXCommon.TryToParserInt, an int as is, and a long or UInt64
	/// narrowed by an explicit cast. Other types and missing keys give 0. In DynamoDB form the "N"
	/// entry must exist, or the indexer throws.
	/// </summary>
	protected int _GetInt(Dictionary<string, object> hashResult, string strKey, bool IsDynamoDB)
	{
		object obj;
		if (hashResult.TryGetValue(strKey, out obj))
		{
			if (IsDynamoDB)
			{
				Dictionary<string, object> dic = (Dictionary<string, object>)obj;
				System.Type type = dic["N"].GetType();
				if(type == typeof(string))
				{
					return SIXCommon.TryToParserInt((string)dic["N"]);
				}
				else if(type == typeof(int))
				{
					return (int)dic["N"];
				}
				else if(type == typeof(long))
				{
					return (int)((long)dic["N"]);
				}
				else if (type == typeof(System.UInt64))
				{
					return (int)((System.UInt64)dic["N"]);
				}
			}
			else
			{
				System.Type type = obj.GetType();
				if(type == typeof(string))
				{
					return SIXCommon.TryToParserInt((string)obj);
				}
				else if(type == typeof(int))
				{
					return (int)obj;
				}
				else if(type == typeof(long))
				{
					return (int)((long)obj);
				}
				else if (type == typeof(System.UInt64))
				{
					return (int)((System.UInt64)obj);
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Handles a string through SIXCommon.TryToParserUInt64, a UInt64 as is, and a long by cast.
	/// Any other type, and a missing key, gives 0.
	/// </summary>
	protected System.UInt64 _GetUInt64(Dictionary<string, object> hashResult, string strKey, bool IsDynamoDB)
	{
		object obj;
		if (hashResult.TryGetValue(strKey, out obj))
		{
			if (true == IsDynamoDB)
			{
				Dictionary<string, object> dic = (Dictionary<string, object>)obj;
				System.Type type = dic["N"].GetType();
				if (type == typeof(string))
				{
					return SIXCommon.TryToParserUInt64((string)dic["N"]);
				}
				else if(type == typeof(System.UInt64))
				{
					return (System.UInt64)dic["N"];
				}
				else if (type == typeof(long))
				{
					return (System.UInt64)((long)dic["N"]);
				}
			}
			else
			{
				System.Type type = obj.GetType();
				if (type == typeof(string))
				{
					return SIXCommon.TryToParserUInt64((string)obj);
				}
				else if (type == typeof(System.UInt64))
				{
					return (System.UInt64)obj;
				}
				else if (type == typeof(long))
				{
					return (System.UInt64)((long)obj);
				}
			}
		}

		return 0;
	}

	protected bool _GetBool(Dictionary<string, object> hashResult, string strKey, bool IsDynamoDB)
	{
		object obj;
		if (hashResult.TryGetValue(strKey, out obj))
		{
			if (true == IsDynamoDB)
			{
				Dictionary<string, object> dic = (Dictionary<string, object>)obj;
				// The "S" entry is read when there is one, else the "N" entry.
				System.Type type = dic.ContainsKey("S") ? dic["S"].GetType() : null;
				if (type == typeof(string))
				{
					// bool.Parse accepts "true" or "false" in any case and throws FormatException
					// on anything else. A value that is not a string must be a boxed bool, or the
					// cast throws.
					return bool.Parse((string)dic["S"]);
				}
				else
				{
					return (bool)dic["N"];
				}
			}
			else
			{
				System.Type type = obj.GetType();
				if (type == typeof(string))
				{
					return bool.Parse((string)obj);
				}
				else
				{
					return (bool)obj;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A missing key gives an empty string. A value that is not a string makes the cast throw.
	/// </summary>
	protected string _GetStr(Dictionary<string, object> hashResult, string strKey, bool IsDynamoDB)
	{
		object obj;
		if( hashResult.TryGetValue(strKey, out obj) )
		{
			if (true == IsDynamoDB)
			{
				Dictionary<string, object> dic = (Dictionary<string, object>)obj;
				return (string)dic["S"];
			}
			else
			{
				return (string)obj;
			}
		}

		return string.Empty;
	}

	protected System.DateTime _GetDateTime(Dictionary<string, object> hashResult, string strKey, bool IsDynamoDB)
	{
		object obj;
		if( hashResult.TryGetValue(strKey, out obj) )
		{
			if (true == IsDynamoDB)
			{
				Dictionary<string, object> dic = (Dictionary<string, object>)obj;
				string strDate = (string)dic["S"];
				// The literal text "null" and a missing key both give DateTime.MinValue. Any other
				// text goes to SIXCommon.TryToParserDate.
				if ("null" == strDate)
				{
					return System.DateTime.MinValue;
				}
				return SIXCommon.TryToParserDate(strDate);
			}
			else
			{
				string strDate = (string)obj;
				if ("null" == strDate)
				{
					return System.DateTime.MinValue;
				}
				return SIXCommon.TryToParserDate(strDate);
			}
		}

		return System.DateTime.MinValue;
	}

	/// <summary>
	/// Raises SIXWebMgr's failure flag so that its next Update calls m_funcFailed once. Always
	/// returns true.
	/// </summary>
	public bool Failed(WWW www)
	{
		SIXWebMgr.Inst.m_IsFailed = true;
		return true;
	}
};
