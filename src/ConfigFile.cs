using System;
using System.IO;
using UnityEngine;


/// <summary>
/// Stores the player name as one length-prefixed BinaryWriter string in persistentDataPath/cfg.
/// </summary>
public class ConfigFile
{
    public static string filePath = Application.persistentDataPath + "/cfg";
    public static void WriteConfig()
    {
        // Write errors are ignored, so the name is just not saved.
        try
        {
            FileStream mem = File.Create(filePath);
            BinaryWriter reader = new BinaryWriter(mem);
            reader.Write(GameLogic.i.playerName);
            mem.Close();
        }
        catch (Exception)
        {
        }
    }
    public static void ReadConfig()
    {
        FileStream mem = null;
        try
        {
            if (!File.Exists(filePath))
            {
                // A single zero byte is a valid empty string, so a fresh file reads back as an
                // empty name.
                mem = File.Create(filePath);
                BinaryWriter writer = new BinaryWriter(mem);
                writer.Write((byte)0);
                mem.Close();
                ReadConfig();
            }
            else
            {
                mem = File.OpenRead(filePath);
                BinaryReader reader = new BinaryReader(mem);
                GameLogic.i.playerName = reader.ReadString();
                mem.Close();
            }
        }
        catch (EndOfStreamException)
        {
            mem.Close();
            WriteConfig();
        }
    }
}
