/// <summary>
/// Computes a 32-bit FNV-1a hash over a string's UTF-16 chars; null yields zero, empty yields the
/// offset basis.
/// </summary>
internal sealed class StringHasher
{
	internal static uint ComputeStringHash (string s)
	{
		uint hash = 0;

		if (s != null) {
            hash = 2166136261;
            for (int i = 0; i < s.Length; i++)
                hash = unchecked ((s [i] ^ hash) * (uint)16777619);
		}

		return hash;
	}
}
