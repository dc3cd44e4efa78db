/*
 * Writes messages with MessageSerializeHelper.MessageToStream, copies the bytes into a fresh
 * buffer and reads them back with Deserialize, checking that fields, nested objects and lists
 * survive. It also checks EncryptUtility's encrypt/decrypt pair and its MD5 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Proto;
using Xunit;

// A frame written by MessageSerializeHelper.MessageToStream and read back the way NetMgr reads one:
// ushort code (little-endian) at 0-1, then Deserialize from position 2.
public class MessageTests
{
    private static T RoundTrip<T>(OuterMessage code, ProtoObject message)
    {
        MemoryBuffer sent = new MemoryBuffer();
        MessageSerializeHelper.MessageToStream(code, sent, message);
        byte[] frame = sent.ToArray();
        // ToArray must return exactly Length bytes, with no spare buffer capacity, because that
        // copy is what gets decoded.
        Assert.Equal(frame.Length, (int)sent.Length);

        MemoryBuffer received = new MemoryBuffer();
        received.Write(frame, 0, frame.Length);
        received.Seek(2, SeekOrigin.Begin);
        // GetBuffer exposes the backing array, so bytes 0-1 are read whatever position the Seek
        // above set.
        Assert.Equal((ushort)code, BitConverter.ToUInt16(received.GetBuffer(), 0));
        return (T)MessageSerializeHelper.Deserialize(typeof(T), received);
    }

    [Fact]
    public void GeneratedMessageRoundTrips()
    {
        G2C_LoginGate sent = new G2C_LoginGate { Error = 2, Message = "错误", roleInfo = new RoleInfo { RoleId = 7, RoleName = "abc" } };
        G2C_LoginGate got = RoundTrip<G2C_LoginGate>(OuterMessage.G2C_LoginGate, sent);
        Assert.Equal(2, got.Error);
        Assert.Equal("错误", got.Message);
        Assert.Equal(7, got.roleInfo.RoleId);
        Assert.Equal("abc", got.roleInfo.RoleName);
    }

    [Fact]
    public void CheckedInSerializerMessageRoundTrips()
    {
        L2C_HeroList sent = new L2C_HeroList { Heros = new List<HeroInfo> { new HeroInfo { HeroId = 3, CurrentSkin = 4, HeroSkins = new List<int> { 5 } } } };
        L2C_HeroList got = RoundTrip<L2C_HeroList>(OuterMessage.L2C_HeroList, sent);
        Assert.Equal(3, got.Heros[0].HeroId);
        Assert.Equal(4, got.Heros[0].CurrentSkin);
        Assert.Equal(new List<int> { 5 }, got.Heros[0].HeroSkins);
    }

    [Fact]
    public void EncryptUtilityRoundTripsAndHashes()
    {
        byte[] secret = EncryptUtility.Encrypt("存档 save");
        Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes("存档 save"), secret);
        Assert.Equal("存档 save", EncryptUtility.Decrypt(secret));
        // This is the well-known MD5 of "abc", written as uppercase hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptUtility.CalculateMD5("abc"));
        // The hashes are equal, so the hashed bytes give 存 the same byte as '?'; the text is
        // therefore not hashed as UTF-8.
        Assert.Equal(EncryptUtility.CalculateMD5("a?"), EncryptUtility.CalculateMD5("a存"));
    }
}
