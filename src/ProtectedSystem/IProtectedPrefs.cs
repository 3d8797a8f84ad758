/*
 * Contract for preferences saved and loaded under a key, with a get and set for an encryption
 * value.
 */
namespace ProtectedSystem
{
    public interface IProtectedPrefs
    {
        string GetEncryptionValue();
        void SetEncryptionValue(string value);
        void Load(string key);
        void Save(string key);
    }
}
