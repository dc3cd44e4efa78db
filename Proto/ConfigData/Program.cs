// Writes the client's config tables: each {Name}.json here (row id -> row, with the fields of Proto.{Name}) becomes
// {Name}Category.bytes (MessagePack Dictionary<int, Proto.{Name}>, as ConfigMgr reads it) in the config bundle under
// StreamingAssets, and ConfigList.json lists the tables. Run: dotnet run --project Proto/ConfigData
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MessagePack;
using Newtonsoft.Json;

string here = Here();
string bundle = Path.Combine(here, "..", "StreamingAssets", "AssetBundles", "PC", "Release", "config.bundle");
Directory.CreateDirectory(bundle);
var names = Directory.GetFiles(here, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToList();
foreach (string name in names)
{
    Type table = typeof(Dictionary<,>).MakeGenericType(typeof(int), typeof(Proto.AudioConfig).Assembly.GetType("Proto." + name, true));
    object rows = JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(here, name + ".json")), table);
    File.WriteAllBytes(Path.Combine(bundle, name + "Category.bytes"), MessagePackSerializer.Serialize(table, rows));
}
File.WriteAllText(Path.Combine(bundle, "ConfigList.json"), JsonConvert.SerializeObject(new { configs = names }));
Console.WriteLine($"{names.Count} tables -> {Path.GetFullPath(bundle)}");

static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
