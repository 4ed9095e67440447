/*
 * Extracts the RSA modulus and exponent from a base64 public key by reaching Mono's internal ASN1
 * parser through reflection, so it needs a runtime where Type.GetType can find Mono.Security.ASN1.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

class RSA
{
    // 公钥是经过base64编码的X509加密公钥
    public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent)
    {
        byte[] buffer = Convert.FromBase64String(publicKey);
        Type ASN1 = Type.GetType("Mono.Security.ASN1");

        ConstructorInfo ctorASN1 = ASN1.GetConstructor(new Type[] { typeof(byte[]) });
        PropertyInfo valueASN1 = ASN1.GetProperty("Value");
        PropertyInfo itemASN1 = ASN1.GetProperty("Item");

        var obj = ctorASN1.Invoke(new object[] { buffer });
        var ASN1_1 = itemASN1.GetValue(obj, new object[] { 1 });
        byte[] ASN1_1_Value = (byte[])valueASN1.GetValue(ASN1_1, null);
        // Item 1 of the outer sequence is the key's bit string. Its first byte, the unused-bits
        // count, is dropped before the rest is parsed again as the modulus and exponent sequence.
        byte[] ASN1_1_Value2 = new byte[ASN1_1_Value.Length - 1];
        Array.Copy(ASN1_1_Value, 1, ASN1_1_Value2, 0, ASN1_1_Value.Length - 1);

        var obj2 = ctorASN1.Invoke(new object[] { ASN1_1_Value2 });
        var OID = itemASN1.GetValue(obj2, new object[] { 0 });
        var Key = itemASN1.GetValue(obj2, new object[] { 1 });

        modulus = (byte[])valueASN1.GetValue(OID, null);
        exponent = (byte[])valueASN1.GetValue(Key, null);
    }
}
