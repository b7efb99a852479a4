/*
 * Stores the player name in a cfg file under the persistent data path, as a BinaryWriter
 * length-prefixed string. ReadConfig creates a missing file holding one zero byte, which reads
 * back as a zero-length name, and then reads it again. A truncated file is rewritten from the
 * current name. WriteConfig ignores any error.
 */
using System;
using System.IO;
using UnityEngine;


public class ConfigFile
{
    public static string filePath = Application.persistentDataPath + "/cfg";
    public static void WriteConfig()
    {
        try
        {
            FileStream file = File.Create(filePath);
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(GameLogic.i.playerName);
            file.Close();
        }
        catch (Exception)
        {
        }
    }
    public static void ReadConfig()
    {
        FileStream file = null;
        try
        {
            if (!File.Exists(filePath))
            {
                file = File.Create(filePath);
                BinaryWriter writer = new BinaryWriter(file);
                writer.Write((byte)0);
                file.Close();
                // The file now exists, so the second call takes the read branch.
                ReadConfig();
            }
            else
            {
                file = File.OpenRead(filePath);
                BinaryReader reader = new BinaryReader(file);
                GameLogic.i.playerName = reader.ReadString();
                file.Close();
            }
        }
        catch (EndOfStreamException)
        {
            file.Close();
            // Replaces the short file with the name currently held in memory.
            WriteConfig();
        }
    }
}
