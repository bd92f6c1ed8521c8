/*
 * Converts object arrays to bytes and back, driven by a format string whose first character picks
 * the byte order. After that character, an optional count precedes each code: 'I' is uint, 'i' is
 * int, and 's' is a fixed-width UTF-8 field. List markers 'A' to 'D' write a uint element count,
 * then repeat the sub-format found up to the next identical marker. Pack and Unpack recurse into
 * each list with the next marker letter. Unpack returns each list element as its own nested object
 * array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CustomPacker {
	public static byte[] Pack(object[] data, string format) {
		List<byte> byteList = new List<byte>();
		int dataPos = 0;
		// Packing starts at the outermost list level 'A', and the byte order comes from the prefix
		// character.
		Pack(data, format, byteList, ref dataPos, IsBigEndian(format[0]), 'A');
		return byteList.ToArray();
	}

	public static object[] Unpack(string format, byte[] byteArray) {
        int byteIndex = 0;
        return Unpack(format, byteArray, ref byteIndex, 'A', IsBigEndian(format[0]));        
    }

    /// <summary>
    /// The caller's byteIndex ends past the consumed bytes, so several records can be read in turn
    /// from one buffer.
    /// </summary>
    public static object[] Unpack(string format, byte[] byteArray, ref int byteIndex) {        
        return Unpack(format, byteArray, ref byteIndex, 'A', IsBigEndian(format[0]));
    }

    /// <summary>
    /// Sums only fixed-width codes, so "&lt;2I4s" gives 2*4+4 = 12; the prefix, list markers and
    /// their contents add nothing.
    /// </summary>
    public static int GetSize(string format) {
        format = format.Replace(" ", string.Empty);
        int i = 0;
        int size = 0;
        while (i < format.Length) {
            int numChars = 1;
            if (char.IsDigit(format[i])) {
                int start = i;
                do {
                    i++;                    
                } while (char.IsDigit(format[i]));
                numChars = int.Parse(format.Substring(start, i - start));
            }
            if (format[i] == 'I' || format[i] == 'i') {
                size += numChars * 4;
            }
            else if (format[i] == 's') {
                size += numChars;
            }
            i++;
        }

        return size;
    }

    static void Pack(object[] data, string format, List<byte> bytes, ref int dataPos, bool useBigEndian, char listChar) {
		format = format.Replace(" ", string.Empty);

        int numChars = 1;
		// Starts at 1 to skip the byte-order prefix; recursive calls rebuild that prefix on their
		// sub-format.
		int i = 1;
		while (dataPos < data.Length && i < format.Length) {
			if (char.IsDigit(format[i])) {
				int start = i;
				do {
					i++;
				} while (char.IsDigit(format[i]));
				numChars = int.Parse(format.Substring(start, i - start));
			}
			else {
				// Without a leading number, a code stands for a single value.
				numChars = 1;
			}

			if (format[i] == 'I') {
				for (; numChars > 0; numChars--) {
					byte[] arr = null;
                    try {
                        // The cast unboxes, so each data element must be a boxed uint; one element
                        // is consumed per repetition.
                        arr = BitConverter.GetBytes((uint)data[dataPos++]);
                    } catch (Exception ex) {
                        Debug.LogError("CustomPacker Error: " + ex.Message);
                    }
					// BitConverter yields host order, so bytes are flipped only when the host is
					// little-endian and big-endian was asked for.
					if (BitConverter.IsLittleEndian && useBigEndian) {
						Array.Reverse(arr);
					}

					bytes.AddRange(arr);
				}
				i++;
			}
			else if (format[i] == 'i') {
				for (; numChars > 0; numChars--) {
					byte[] arr = null;
                    try {
                        arr = BitConverter.GetBytes((int)data[dataPos++]);
                    } catch (Exception ex) {
                        Debug.LogError("CustomPacker Error: " + ex.Message);
                    }
					if (BitConverter.IsLittleEndian && useBigEndian) {
						Array.Reverse(arr);
					}

					bytes.AddRange(arr);
				}
				i++;
			}
			else if (format[i] == 's') {
				string str = data[dataPos++].ToString();

				byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(str);
				// The UTF-8 bytes are copied into a zero-filled field of exactly numChars bytes, so
				// "é" with 4s gives 4 bytes.
				byte[] arr = new byte[numChars];
				// Longer encodings are cut at numChars bytes, which can split a multi-byte
				// character.
				Array.Copy(utf8, arr, Math.Min(utf8.Length, numChars));
				bytes.AddRange(arr);

                i++;
			}
			else if (format[i] == listChar) {
				// The data element at a list marker is the element count as a boxed uint, written
				// like an 'I' value.
				uint elementCount = (uint)data[dataPos++];
				byte[] arr = BitConverter.GetBytes(elementCount);
				if (BitConverter.IsLittleEndian && useBigEndian) {
					Array.Reverse(arr);
				}

				bytes.AddRange(arr);

				i++;

                int start = i;
				// Stops on the closing marker; with no other pass moving i, the next loop pass
				// reads that marker as a new list unless data has run out.
				for (; i < format.Length && format[i] != listChar; i++) ;

				for (int j = 0; j < elementCount; j++) {
					// Each element is packed by a recursive call using the same prefix and the
					// next marker letter, so inner lists need distinct letters.
					string loopFormat = format[0] + format.Substring(start, i - start);
					Pack(data, loopFormat, bytes, ref dataPos, useBigEndian, GetNext(listChar));
				}
			}
            else {
                // An unknown code logs an error and stops packing, leaving the bytes written so
                // far.
                Debug.LogError("Formato nao suportado");
                return;
            }
		}
	}

	static object[] Unpack(string format, byte[] byteArray, ref int byteIndex, char listChar, bool useBigEndian)
	{
        format = format.Replace(" ", string.Empty);
        int i = 1;
		List<object> list = new List<object>();
        for (; i < format.Length; i++) {
            
            int numChars = 1;
			if (char.IsDigit(format[i]))
			{
				int start = i;
				do
				{
					i++;
				} while (char.IsDigit(format[i]));
				numChars = int.Parse(format.Substring(start, i - start));
			}

            

			if (format[i] == 'I')
			{
				for (int j = 0; j < numChars; j++) {
                    if (BitConverter.IsLittleEndian && useBigEndian) {
						// The reversal happens inside byteArray itself, so the caller's buffer is
						// left altered after big-endian decoding on a little-endian host.
						Array.Reverse(byteArray, byteIndex, 4);
					}
                    object o = null;
                    try {
                        o = BitConverter.ToUInt32(byteArray, byteIndex);
                    } catch (Exception ex) {
                        Debug.LogError("CustomPacker Error: " + ex.Message);
                    }
					list.Add(o);
					byteIndex += 4;
				}
			}
			else if (format[i] == 'i') {
                
				for (int j = 0; j < numChars; j++) {
					if (BitConverter.IsLittleEndian && useBigEndian) {
						Array.Reverse(byteArray, byteIndex, 4);
					}
                    object o = null;
                    try {

                        o = BitConverter.ToInt32(byteArray, byteIndex);
                    } catch (Exception ex) {
                        Debug.LogError("CustomPacker Error: " + ex.Message);
                    }
					list.Add(o);
					byteIndex += 4;
				}
			}
			else if (format[i] == 's') 
			{
                // Exactly numChars bytes are decoded, so zero padding written by Pack comes back
                // as trailing NUL characters.
                object o = System.Text.Encoding.UTF8.GetString(byteArray, byteIndex, numChars);
				list.Add(o);
                byteIndex += numChars;
			}
			else if (format[i] == listChar) {                
				// At least four bytes must remain to hold the count.
				if (byteIndex < 0 || byteArray.Length - byteIndex < 4) {
					Debug.LogError("CustomPacker Error: list count exceeds data length");
					return list.ToArray();
				}
				if (BitConverter.IsLittleEndian && useBigEndian) {
					Array.Reverse(byteArray, byteIndex, 4);
				}
				uint elementCount = BitConverter.ToUInt32(byteArray, byteIndex);

				// Caps the count by the bytes left after it: with 10 bytes remaining, a count of
				// 11 is rejected and the values read so far are returned.
				if (elementCount > (uint)(byteArray.Length - byteIndex - 4)) {
					Debug.LogError("CustomPacker Error: list count exceeds data length");
					return list.ToArray();
				}
				// The count goes into the result ahead of the elements, matching Pack, which takes
				// it from the data.
				list.Add(elementCount);

				i++;
                byteIndex += 4;

				int start = i;
				for (; i < format.Length && format[i] != listChar; i++) ;

				string loopFormat = format[0] + format.Substring(start, i - start);
				for (int j = 0; j < elementCount; j++) {
					object obj = Unpack(loopFormat, byteArray, ref byteIndex, GetNext(listChar), useBigEndian);
					list.Add(obj);
				}

				// Steps back so the loop's own increment lands on the closing marker, which then
				// starts the next list.
				i--;
			}
		}

		return list.ToArray();
	}

    /// <summary>
    /// '&lt;' gives little-endian, '&gt;' and '!' big-endian, '=' and '@' host order; any other
    /// first character means big-endian.
    /// </summary>
    static bool IsBigEndian(char c) {
		switch (c)
		{
			case '<':
				return false;
			case '>':
			case '!':
				return true;
			case '=':
			case '@':
				return !BitConverter.IsLittleEndian;
		}
		return true;
	}

	/// <summary>
	/// Past 'D' it returns a space, which never matches because spaces are stripped, so four list
	/// levels are recognised.
	/// </summary>
	static char GetNext(char c) {
		switch (c)
		{
			case 'A':
				return 'B';
			case 'B':
				return 'C';
			case 'C':
				return 'D';
			default:
				return ' ';
		}
	}
}
