/*
 * Round-trips values through CustomPacker.Pack and Unpack with format strings shaped like the
 * request table's, checking byte sizes, string padding and the shape in which lists come back.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>The wire format of the request table (Server.Awake) through the game's own CustomPacker.</summary>
	public class CustomPackerTests
	{
		[Fact]
		public void LoginPostPadsFixedStringsAndReplyUnpacksNumbers()
		{
			// Two 64-byte fixed strings give a 128-byte body; shorter text comes back padded with
			// NUL characters, which are stripped before comparing.
			byte[] body = CustomPacker.Pack(new object[] { "player", "secret" }, "<64s64s");
			Assert.Equal(128, body.Length);
			object[] back = CustomPacker.Unpack("<64s64s", body);
			Assert.Equal("player", ((string)back[0]).Replace("\0", ""));
			Assert.Equal("secret", ((string)back[1]).Replace("\0", ""));
			// A 70-character first string must not spill into the second 64-byte field: the second
			// still unpacks as secret.
			Assert.Equal("secret", ((string)CustomPacker.Unpack("<64s64s", CustomPacker.Pack(new object[] { new string('x', 70), "secret" }, "<64s64s"))[1]).Replace("\0", ""));

			// A string that fills its 22 bytes exactly comes back unpadded, followed by the six
			// unsigned ints; the space in the format is accepted.
			byte[] reply = CustomPacker.Pack(new object[] { "abcdefghijklmnopqrstuv", 2026u, 12u, 13u, 23u, 59u, 1u }, "<22s 6I");
			object[] created = CustomPacker.Unpack("<22s 6I", reply);
			Assert.Equal("abcdefghijklmnopqrstuv", created[0]);
			Assert.Equal(2026u, created[1]);
			Assert.Equal(1u, created[6]);
		}

		[Fact]
		public void ListsCarryTheirCountAndElementsIncludingSignedIds()
		{
			// listStructures: "<A4Ii6I", one element per built structure, -1 for "no cycle".
			object[] flat = { 2u, 1u, 2u, 3u, 4u, -1, 2026u, 1u, 2u, 3u, 4u, 5u, 5u, 6u, 7u, 8u, 9, 2026u, 6u, 7u, 8u, 9u, 10u };
			// An A list unpacks as its count, then one object[] per element, 11 values each here
			// (4 I, one signed i, 6 I), so -1 and 9 keep their signed type.
			object[] list = CustomPacker.Unpack("<A4Ii6I", CustomPacker.Pack(flat, "<A4Ii6I"));
			Assert.Equal(2u, list[0]);
			object[] first = (object[])list[1];
			Assert.Equal(11, first.Length);
			Assert.Equal(-1, first[4]);
			Assert.Equal(9, ((object[])list[2])[4]);
		}

		[Fact]
		public void NestedListsAndSeveralListsInOneFormat()
		{
			// listAvailableStructures: a structure with a B list of levels; each level with its own list.
			string format = "<A I32s256sII B 6I256s B I256s10I";
			object[] flat = { 1u, 7u, "Gym", "A gym", 1u, 0u, 1u, 1u, 2u, 3u, 4u, 5u, 6u, "lvl", 0u };
			object[] list = CustomPacker.Unpack(format, CustomPacker.Pack(flat, format));
			object[] structure = (object[])list[1];
			Assert.Equal(7u, structure[0]);
			Assert.Equal("Gym", ((string)structure[1]).Replace("\0", ""));
			Assert.Equal(1u, structure[5]);
			// The B count sits inline at structure[5], and the first level's object[] follows it
			// at structure[6].
			object[] level = (object[])structure[6];
			Assert.Equal(6u, level[5]);

			// Little-endian bytes: ints 0 and 1, a list of 2 (10, 11), then a list of 1 (20); each
			// list's count and elements stay in the top-level array, so the second list's element
			// lands at index 6.
			object[] three = CustomPacker.Unpack("<IIAI AI", new byte[] { 0,0,0,0, 1,0,0,0, 2,0,0,0, 10,0,0,0, 11,0,0,0, 1,0,0,0, 20,0,0,0 });
			Assert.Equal(new object[] { 0u, 1u, 2u }, new object[] { three[0], three[1], three[2] });
			Assert.Equal(11u, ((object[])three[4])[0]);
			Assert.Equal(20u, ((object[])three[6])[0]);
		}
	}
}
