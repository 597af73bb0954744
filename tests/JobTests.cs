/*
 * Checks the plugin from outside. One test adds it in-process, then reads back the config file it
 * wrote and the assets it registered with Resources. The other tests run the example as a separate
 * process, each in a fresh temporary folder, and compare the skin listing it prints. The config
 * path is relative to the working folder, so a fresh folder starts each run with no config file
 * and the default written.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class JobTests
{
    private const string ConfigPath = "BepInEx/config/com.quavaTo.ArtificerThicc.cfg";

    /// <summary>
    /// Default prints an empty token and no renderer lines because its nameToken, baseSkins and
    /// rendererInfos are all null. Each added skin lists Renderer 7 before Renderer 6, in the order
    /// its rendererInfos give them.
    /// </summary>
    private const string TwoSkins = "Default \"\"\n" +
        "MAGETHICC_SKIN \"Endowed Explorer\" based on Default\n" +
        "  Renderer 7: matArtificerAlt, MageMeshEditAltBep\n" +
        "  Renderer 6: matArtificerAlt, MageMeshEditAltGearBep\n" +
        "MAGETHICCSKIRT_SKIN \"Endowed Academic\" based on Default\n" +
        "  Renderer 7: matArtificerSG, MageMeshEditAltBepSG\n" +
        "  Renderer 6: matArtificerSG, MageMeshEditAltGearBepSG\n";

    // Runs the start in its own process, as a user would, in the given folder.
    private static string RunExample(string folder)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardOutput = true
        };
        using (var process = Process.Start(start))
        {
            var output = process.StandardOutput.ReadToEnd();
            // Reading all output before waiting keeps a full output pipe from stalling the child.
            process.WaitForExit();
            // A nonzero exit code means the example threw, so its output is not compared.
            Assert.Equal(0, process.ExitCode);
            // Dropping carriage returns lets the expected strings, which use only line feeds,
            // match on any platform.
            return output.Replace("\r", "");
        }
    }

    [Fact]
    public void PluginWritesItsConfigAndRegistersItsBundle()
    {
        // BaseUnityPlugin builds a relative config path, so changing the process's current folder
        // puts the new config file here.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        new GameObject("BepInEx_Manager").AddComponent<ArtificerThicc.ArtificerThicc>();

        // The text is what ConfigFile.Bind appends for a missing key: section, blank line, "##
        // description", then "key = default".
        Assert.Contains("[Horrors that would make most souls question the very concept of humanity itself]\n\n## 0) Off / 1) On\nEnable = 0\n", File.ReadAllText(ConfigPath));
        Assert.Equal("matArtificerAlt", Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerAlt.mat").name);
        Assert.Equal("matArtificerSG", Resources.Load<Material>("@ArtificerThicc:Assets/endowedArti/matArtificerSG.mat").name);
        foreach (var mesh in new[] { "MageMeshEditAltBep", "MageMeshEditAltGearBep", "MageMeshEditAltBepSG", "MageMeshEditAltGearBepSG", "MageMeshEditAltBepD", "MageMeshEditAltGearBepD" })
        {
            Assert.Equal(mesh, Resources.Load<Mesh>($"@ArtificerThicc:Assets/endowedArti/{mesh}.mesh").name);
        }
    }

    [Fact]
    public void MageGetsTwoSkinsAfterItsDefault()
    {
        Assert.Equal(TwoSkins, RunExample(Directory.CreateTempSubdirectory().FullName));
    }

    [Fact]
    public void ThirdSkinOnlyWhenEnableIsOne()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var config = Path.Combine(folder, ConfigPath);
        // This first run creates the config file with Enable = 0, which the edits below rewrite.
        RunExample(folder);

        // Bind now finds the key in the file, so the plugin gets 1 and a third skin is expected.
        File.WriteAllText(config, File.ReadAllText(config).Replace("Enable = 0", "Enable = 1"));
        Assert.Equal(TwoSkins +
            "MAGETHICCCURSED_SKIN \"Lunar Curse (Beta Mesh)\" based on Default\n" +
            "  Renderer 7: matArtificerAlt, MageMeshEditAltBepD\n" +
            "  Renderer 6: matArtificerAlt, MageMeshEditAltGearBepD\n", RunExample(folder));

        // The test expects a value of 2 to give only the two skins, the same as 0.
        File.WriteAllText(config, File.ReadAllText(config).Replace("Enable = 1", "Enable = 2"));
        Assert.Equal(TwoSkins, RunExample(folder));
    }
}
