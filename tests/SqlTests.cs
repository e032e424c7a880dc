/*
 * Checks SqlControl against a throwaway SQLite file. Each test points Engine.DataPath at a fresh
 * temporary folder and may seed BossStrategy.db there, then adds a SqlControl component, which
 * opens that database. The tests cover a GameSet table from an older layout gaining its missing
 * columns, and settings read back under another culture. They also cover user names with a quote
 * or with signs being stored as typed.
 */
using System.Data;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SqlTests
{
    /// <summary>
    /// Resets the engine and gives each test its own GUID-named folder, so no database carries over
    /// between tests. It returns the database path inside that folder without creating the file.
    /// </summary>
    static string NewDataFolder()
    {
        Engine.Reset();
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "sqltests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.DataPath);
        return Path.Combine(Engine.DataPath, "BossStrategy.db");
    }

    static SqlControl StartSqlControl()
    {
        return new GameObject("SqlControl").AddComponent<SqlControl>();
    }

    [Fact]
    public void AwakeAddsTheColumnsAnOldTableLacks()
    {
        string db = NewDataFolder();
        SQLiteHelper old = new SQLiteHelper("URI=file:" + db);
        // The old table has only MasterVolume and one row, and the connection is closed so
        // SqlControl opens the file on its own.
        old.CreateTable("GameSet", new[] { "MasterVolume" }, new[] { "number(3)" }, new[] { "80" });
        old.InsertValues("GameSet", new[] { "MasterVolume" }, new[] { "80" });
        old.CloseConnection();

        DataTable gameSet = StartSqlControl().GetGameSet();

        Assert.Equal("80", gameSet.Rows[0]["MasterVolume"].ToString());
        // SetFPS was absent from the old table. Reading 60 shows it was added with that value,
        // while the old MasterVolume of 80 is kept.
        Assert.Equal("60", gameSet.Rows[0]["SetFPS"].ToString());
    }

    [Fact]
    public void SavedGameSetIsReadBack()
    {
        // An empty file is a SQLite database with no tables, so SqlControl builds them from
        // scratch.
        File.WriteAllBytes(NewDataFolder(), new byte[0]);
        SqlControl sqlControl = StartSqlControl();

        sqlControl.SaveGameSet(50, 40, 30, 5, 1, 20, 0.25f, 0.75f, 1, 45);
        DataTable gameSet = sqlControl.GetGameSet();

        // One save yields exactly one GameSet row, holding the values passed in.
        Assert.Equal(1, gameSet.Rows.Count);
        Assert.Equal("50", gameSet.Rows[0]["MasterVolume"].ToString());
        Assert.Equal("0.75", gameSet.Rows[0]["OutCacheTaskValue"].ToString());
        Assert.Equal("45", gameSet.Rows[0]["SetFPS"].ToString());

        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE the current culture writes decimals with a comma. The test expects 0.5 back,
        // so the stored value must not depend on the current culture. The finally block restores
        // the culture even if saving throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { sqlControl.SaveGameSet(50, 40, 30, 5, 1, 20, 0.25f, 0.5f, 1, 45); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal("0.5", sqlControl.GetGameSet().Rows[0]["OutCacheTaskValue"].ToString());
    }

    [Fact]
    public void UserNameWithAQuoteIsStoredAsTyped()
    {
        File.WriteAllBytes(NewDataFolder(), new byte[0]);
        SqlControl sqlControl = StartSqlControl();
        // Asking for the id on a fresh database yields one 16 characters long.
        string userId = sqlControl.GetUserAnalysisUserId();

        // A name containing a single quote must come back unchanged, and the id passed in stays
        // the stored id.
        sqlControl.SaveUserAnalysisUserId("O'Neil", userId);

        Assert.Equal(16, userId.Length);
        Assert.Equal(userId, sqlControl.GetUserAnalysisUserId());
        Assert.Equal("O'Neil", sqlControl.GetUserAnalysisUserName());
    }

    [Fact]
    public void UserNameWithASignIsStoredWholeForANewUserId()
    {
        File.WriteAllBytes(NewDataFolder(), new byte[0]);
        SqlControl sqlControl = StartSqlControl();

        // The id is new to the table here. The name with minus and plus signs must be stored whole
        // next to it.
        sqlControl.SaveUserAnalysisUserId("A-1+B", "0123456789abcdef");

        Assert.Equal("0123456789abcdef", sqlControl.GetUserAnalysisUserId());
        Assert.Equal("A-1+B", sqlControl.GetUserAnalysisUserName());
    }
}
