using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// The character and item rows of the login flow, as netPeer receives them (protocol.md §1.6, op 28 and op 38).
public class NetDataTests
{
	static OperationResponse Reply(byte code, Dictionary<byte, object> p)
	{
		OperationResponse r = new OperationResponse();
		r.OperationCode = code;
		r.Parameters = p;
		return r;
	}

	static netPeer Net()
	{
		Stage.Reset();
		Stage.UIScene();
		Stage.Prefab<GameObject>("_gProto");
		Stage.Prefab<GameObject>("_gNet");
		Stage.Frames(1);
		// The rows come after the login reply (op 22).
		netPeer._status = ClientStatus._loginSuccess;
		return netPeer._this;
	}

	[Fact]
	public void CharacterAndItemRowsGiveBackWhatTheLobbyAndInventoryRead()
	{
		netPeer net = Net();
		Dictionary<byte, object> c = new Dictionary<byte, object>();
		for (byte k = 19; k <= 42; ++k)
			c[k] = 0L;
		for (byte k = 43; k <= 76; ++k)
			c[k] = (k >= 63 && k <= 66) ? (object)0 : (object)0L;
		c[(byte)OpKey._charList_id] = 7L;
		c[(byte)OpKey._charList_class] = (byte)2;
		c[(byte)OpKey._charList_name] = "Hero";
		c[(byte)OpKey._charList_level] = (byte)3;
		c[(byte)OpKey._charList_exp] = 40;
		c[(byte)OpKey._charList_skillPoint] = (short)2;
		c[(byte)OpKey._charList_honor] = 5;
		c[(byte)OpKey._charList_avatarEquip8] = 900L;
		c[(byte)OpKey._charList_zone_field_1] = 5L;                 // zone icon 1 cleared at level 5 (3 bits a zone)
		c[(byte)OpKey._charList_mission_cur_1] = (12L << 32) | 3L;   // mission 12 at value 3
		net.OnOperationResponse(Reply(28, c));

		charData ch = net._listCharData[net._listCharData.Count - 1];
		Assert.Equal(7L, ch._id);
		Assert.Equal((byte)2, ch._class);
		Assert.Equal("Hero", ch._name);
		Assert.Equal((byte)3, ch._level);
		Assert.Equal(900L, ch._avatar_equip[7]);
		Assert.Equal(5, ch.GetZoneIconInfo(1));
		Assert.Equal(0, ch.GetMissionIdx(12));
		Assert.Equal(3, ch._mission_curV[0]);

		Dictionary<byte, object> i = new Dictionary<byte, object>();
		i[9] = 900L; i[10] = 7L; i[11] = (short)10201; i[14] = (short)1; i[15] = (byte)0; i[16] = (byte)4;
		i[17] = (short)0; i[18] = 0f; i[19] = 0f; i[20] = 0f; i[22] = (byte)0; i[23] = 0f;
		net.OnOperationResponse(Reply(38, i));

		itemData item = net.GetItem(900L);
		Assert.NotNull(item);
		Assert.Equal(10201, item._protoID);
		Assert.Equal(7L, item._charID);
		Assert.Equal((byte)4, item._strengthen);
		Assert.NotNull(item._proto);
	}
}
