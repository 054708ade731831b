/*
 * Growable byte buffer kept as an ArrayList of boxed bytes, plus static helpers that join, slice,
 * copy and compare plain byte arrays. Instances are filled through the constructors or Add, and
 * hand back new arrays through Value and Text.
 */
using System;
using System.Collections;
using System.Text;

namespace RALSALIA.OPI
{
	internal class ByteArray
	{
		/// <summary>
		/// Value and Text copy this list into a byte array, which works because every Add path
		/// stores only bytes.
		/// </summary>
		private ArrayList m_Value;

		public ByteArray()
		{

			this.m_Value = new ArrayList();
		}

		public ByteArray(byte[] Value)
		{
			if(Value != null)
			{
				this.m_Value = new ArrayList(Value);
			}
			else
			{
				this.m_Value = new ArrayList();
			}
		}

		public ByteArray(string Value)
		{
			if(Value != null)
			{
				this.m_Value = new ArrayList(Value.Length);

				char[] TextArray;
				TextArray = Value.ToCharArray();

				// Each char is cast to a byte, keeping only its low eight bits, so only characters
				// below 128 come back unchanged through Text, which decodes as UTF-8.
				for(int i = 0; i < Value.Length; i++) 
				{
					this.m_Value.Add((Byte)TextArray[i]);
				}
			}
			else
			{
				this.m_Value = new ArrayList();
			}
		}

		public byte[] Value
		{
			get 
			{
				byte[] Val = new byte[m_Value.Count];
				// A new array is made on each call, so callers can change the result without
				// touching this buffer.
				this.m_Value.CopyTo(Val);
				return Val;
			}
		}

		public int Length
		{
			get 
			{ 
				return this.m_Value.Count;
			}
		}

		public string Text
		{
			get 
			{
				byte[] Val = new byte[m_Value.Count];
				this.m_Value.CopyTo(Val);
				return System.Text.Encoding.UTF8.GetString(Val);
			}
		}

		public void Add(Byte Value)
		{
			this.m_Value.Add(Value);
		}

		public void Add(byte[] Value)
		{
			this.m_Value.AddRange(Value);
		}

		public void Clear()
		{
			this.m_Value.Clear();
		}

		public static byte[] ConcatByteArray(byte[] ByteArray1, byte[] ByteArray2)
		{
			byte[] ByteArrayRes;
			// With a null first array the second array itself is returned, not a copy; a null
			// second array throws once the first is non-null.
			if( ByteArray1 == null)
			{
				ByteArrayRes = ByteArray2;
			}
			else
			{
				ByteArrayRes = new byte[ByteArray1.Length + ByteArray2.Length];

				ByteArray1.CopyTo(ByteArrayRes, 0);
				ByteArray2.CopyTo(ByteArrayRes, ByteArray1.Length);
			}
			return ByteArrayRes;
		}

		public static byte[] ConcatByteArray(byte[] ByteArray1, byte[] ByteArray2, byte[] ByteArray3)
		{
			byte[] ByteArrayRes = new byte[ByteArray1.Length + ByteArray2.Length + ByteArray3.Length];

			ByteArray1.CopyTo(ByteArrayRes, 0);
			ByteArray2.CopyTo(ByteArrayRes, ByteArray1.Length);
			ByteArray3.CopyTo(ByteArrayRes, ByteArray1.Length + ByteArray2.Length);

			return ByteArrayRes;
		}

		public static byte[] GetSubArray(byte[] ByteArray, int StartIndex, int Length)
		{
			// An empty source returns null; otherwise Length bytes are copied from StartIndex,
			// e.g. {1,2,3,4} with 1 and 2 gives {2,3}, and a range past the end throws
			// IndexOutOfRangeException.
			if(ByteArray.Length == 0)
			{
				return null;
			}

			byte[] ByteArrayRes = new byte[Length];
			for(int i=0;i<Length;i++)
			{
				ByteArrayRes[i] = ByteArray[StartIndex++];
			}

			return ByteArrayRes;
		}

		public static byte[] CloneByteArray(byte[] ByteArray)
		{
			byte[] ByteArrayRes = new byte[ByteArray.Length];

			for(int i = 0; i < ByteArray.Length; i++)
			{
				ByteArrayRes[i] = ByteArray[i];
			}

			return ByteArrayRes;
		}

		public static bool CompareByteArray(byte[] ByteArray1, byte[] ByteArray2)
		{
			// Arrays of different lengths are unequal without any byte being compared.
			if(ByteArray1.Length == ByteArray2.Length)
			{
				for(int i = 0; i < ByteArray1.Length; i++)
				{
					if(ByteArray1[i] != ByteArray2[i])
						return false;
				}
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
