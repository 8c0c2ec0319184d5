/*
 * Shared constants for the asset bundle system: feature and log switches, the manifest bundle
 * name, and the characters that split asset table text.
 */
using System;

public class ABSystemConfigs
{
    public static readonly bool IS_SWITCH_RESOURCES_LOAD_ENABLED = true;
    public static readonly string RESOURCES_LOAD_BASEPATH = String.Empty;

    public static readonly bool IS_EDITOR_AB_SYSTEM_LOG_ENABLED = true;
    public static readonly bool IS_RUNTIME_AB_SYSTEM_LOG_ENABLED = true;

    public const string MANIFEST_AB_NAME = "ab_manifest";
    /// <summary>
    /// ABTable splits each table line on this character.
    /// </summary>
    public const char ASSET_TABLE_SEPARATOR = ',';
    public const char ASSET_TABLE_NEW_LINE = '\n';
}
