using System;
using UnityEngine;

namespace ProtectedSystem
{
	/// <summary>
	/// An int kept between Min and Max and never held in plain form: in memory it is masked with a key
	/// drawn for each instance, and its saved form is masked with a fixed key.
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
			return Convert.ToBase64String(BitConverter.GetBytes(Value ^ SAVE_KEY));
		}

		public void SetEncryptionValue(string value)
		{
			Value = BitConverter.ToInt32(Convert.FromBase64String(value), 0) ^ SAVE_KEY;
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
