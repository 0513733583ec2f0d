/*
 * Stores an Int32 XORed with a process-wide key so that the field never holds the plain value. The
 * implicit conversions encode on assignment and decode on every read.
 */
using System;
using UnityEngine;

namespace Scramble {
  public struct Int {
    private static readonly UInt32 _key;

    public Int(Int32 value) {
      _value = BitOperation(value);
    }

    /// <summary>
    /// The fixed seed gives the same key on every run, so values scrambled in one run decode the
    /// same way in another.
    /// </summary>
    static Int() {
      var random = new System.Random(19800522);
      for (int i = 0; i < 100; ++i) {
        random.Next();
      }
      byte[] keys = new byte[4];
      random.NextBytes(keys);
      _key = ((UInt32)keys[0] << 24)
           + ((UInt32)keys[1] << 16)
           + ((UInt32)keys[2] <<  8)
           +  (UInt32)keys[3];
    }

    private static Int32 BitOperation(Int32 value) {
      // XOR is its own inverse, so this one operation serves for both encoding and decoding.
      return value ^ (Int32)_key;
    }

    private static Int Encode(Int32 value) {
      return new Int(value);
    }

    private Int32 Decode() {
      return BitOperation(_value);
    }

    public static implicit operator Int32(Int t) {
      return t.Decode();
    }

    public static implicit operator Int(Int32 value) {
      return Encode(value);
    }

    private Int32 _value;
  }
}
