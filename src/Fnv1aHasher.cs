/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars, one char per step; null hashes to 0.
 */
using System;

sealed class Fnv1aHasher
{
    internal static UInt32 ComputeHash(string str)
    {
        if (str == null) return 0;

        const int prime32 = 16777619;
        UInt32 hash32 = 2166136261;

        for (int i = 0; i < str.Length; i++)
        {
            // A uint times an int is computed as a long, and the cast keeps the low 32 bits, so
            // the hash wraps modulo 2^32 without overflow.
            hash32 = (UInt32)((str[i] ^ hash32) * prime32);
        }

        return hash32;
    }
}
