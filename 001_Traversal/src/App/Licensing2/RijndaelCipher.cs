using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace App.Licensing2
{
    internal class RijndaelCipher
    {
        // Placeholder key material.
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] GetKeyBytes()
        {
            return new byte [ 16 ];
        }
        
        // Placeholder key material.
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] GetIvBytes()
        {
            return new byte [ 16 ];
        }
        
        // Placeholder key material.
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] GetSeedBytes()
        {
            return new byte [ 16 ];
        }
        
        // Placeholder key material.
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] GetTagBytes()
        {
            return new byte [ 16 ];
        }
        
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] Encrypt(
        byte [] data,
        byte [] key,
        byte [] iv
        )
        {
            byte [] encrypted;
            byte padding = 0;
            byte [] padded = new byte [ 0 ];
            using ( MemoryStream stream = new MemoryStream() )
            {
                using ( RijndaelManaged rijndael = new RijndaelManaged() )
                {
                    rijndael.KeySize = key.Length * 8;
                    rijndael.BlockSize = 128;
                    rijndael.Key = key;
                    rijndael.IV = iv;
                    rijndael.Mode = CipherMode.CBC;
                    rijndael.Padding = PaddingMode.None;
                    padding = ( byte ) ( data.Length % 16 );
                    if ( padding > 0 )
                    {
                        padding = ( byte ) ( 16 - padding );
                        padded = new byte [ padding + data.Length ];
                        data.CopyTo( padded , 0 );
                    }
                    using ( CryptoStream crypto = new CryptoStream( stream , rijndael.CreateEncryptor() , CryptoStreamMode.Write ) )
                    {
                        if ( padded.Length == 0 )
                        {
                            crypto.Write( data , 0 , data.Length );
                        }
                        else
                        {
                            crypto.Write( padded , 0 , padded.Length );
                        }
                        crypto.Close();
                    }
                    encrypted = stream.ToArray();
                }
            }
            byte [] result = new byte [ encrypted.Length + 1 ];
            encrypted.CopyTo( result , 0 );
            result [ result.Length - 1 ] = padding;
            return result;
        }
        
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static byte [] Decrypt(
        byte [] data,
        byte [] key,
        byte [] iv
        )
        {
            byte padding = data [ data.Length - 1 ];
            byte [] encrypted = new byte [ data.Length - 1 ];
            Array.Copy( data , encrypted , encrypted.Length );
            byte [] decrypted;
            using ( MemoryStream stream = new MemoryStream() )
            {
                using ( RijndaelManaged rijndael = new RijndaelManaged() )
                {
                    rijndael.KeySize = key.Length * 8;
                    rijndael.BlockSize = 128;
                    rijndael.Key = key;
                    rijndael.IV = iv;
                    rijndael.Mode = CipherMode.CBC;
                    rijndael.Padding = PaddingMode.None;
                    using ( CryptoStream crypto = new CryptoStream( stream , rijndael.CreateDecryptor() , CryptoStreamMode.Write ) )
                    {
                        crypto.Write( encrypted , 0 , encrypted.Length );
                        crypto.Close();
                    }
                    decrypted = stream.ToArray();
                }
            }
            byte [] result = new byte [ decrypted.Length - padding ];
            Array.Copy( decrypted , result , result.Length );
            return result;
        }
    }
}
