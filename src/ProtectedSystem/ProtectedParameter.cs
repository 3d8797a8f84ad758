using System;
using UnityEngine;

namespace ProtectedSystem
{
	/// <summary>
	/// An int kept between Min and Max and never held in plain form: in memory it is masked with a key
	/// drawn for each instance, and its saved form is masked with a fixed key and signed with a checksum.
	/// </summary>
	public class ProtectedParameter : IProtectedPrefs
	{
		private const int SAVE_KEY = 0x5A17C3E9;

		public readonly int Min;
		public readonly int Max;
		private readonly int _key = new System.Random().Next(1, int.MaxValue);
		private int _masked;

		public ProtectedParameter(int min, int max)
		{
			Min = min;
			Max = max;
			Value = min;
		}

		public int Value
		{
			get { return _masked ^ _key; }
			set { _masked = Math.Clamp(value, Min, Max) ^ _key; }
		}

		public static ProtectedParameter operator --(ProtectedParameter parameter)
		{
			parameter.Value--;
			return parameter;
		}

		public string GetEncryptionValue()
		{
			int masked = Value ^ SAVE_KEY;
			return Convert.ToBase64String(BitConverter.GetBytes((long)masked << 32 | (uint)(masked * 31 + 7)));
		}

		/// <summary>
		/// A saved form whose checksum does not match is refused, and the value stays as it was.
		/// </summary>
		public void SetEncryptionValue(string value)
		{
			long data = BitConverter.ToInt64(Convert.FromBase64String(value), 0);
			int masked = (int)(data >> 32);
			if ((uint)data == (uint)(masked * 31 + 7))
			{
				Value = masked ^ SAVE_KEY;
			}
		}

		public void Load(string key)
		{
			if (PlayerPrefs.HasKey(key))
			{
				SetEncryptionValue(PlayerPrefs.GetString(key));
			}
		}

		public void Save(string key)
		{
			PlayerPrefs.SetString(key, GetEncryptionValue());
		}
	}
}
