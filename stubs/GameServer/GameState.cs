// Stand-in for the game servers' account store: one in-memory state per account, used by every server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;

public sealed partial class Account
{
    public long AccountId;
    public string Name, Password, Platform, Channel;
    /// <summary>Gate (and Trade) token handed out by the last log-in; 0 before.</summary>
    public long Token;
    /// <summary>Null until the account creates its role.</summary>
    public Role Role;
}

public sealed partial class Role
{
    public long RoleId;
    public string Name;
    public int Country, Rating;
    public long Cash;
    /// <summary>0: not in a team.</summary>
    public long TeamId;
    /// <summary>Fight token of an unfinished match; 0: none.</summary>
    public long FightToken;
    public int FightMatchModel;
    public List<ContainerDetail> Containers = new List<ContainerDetail>();
    public List<CheatDetail> CheatCards = new List<CheatDetail>();
    public List<HeroInfo> Heroes = new List<HeroInfo>();
    public List<int> CheatSkins = new List<int>();
    public int CheatSkin;
    public List<MatchModelInfo> MatchModels = new List<MatchModelInfo>();
    public int CurrentModel, CurrentLevel;
}

/// <summary>
/// All state. Callers hold Lock while they read or change it.
/// </summary>
public static partial class GameState
{
    public const int ErrToken = 1, ErrAccount = 2, ErrPassword = 3, ErrNoRole = 4, ErrRoleExists = 5, ErrRoleName = 6, ErrNoMatch = 7;
    public const long GateId = 1;
    public const int RankPageSize = 10;

    // Starting kit of a new role, by the ids of the config tables the client ships (Proto/ConfigData).
    private const long StartCash = 10000;
    private const int ItemWarehouse = 1, SafeBox = 2;                 // ContainerConfig
    private const int StartItem = 2001, StartItemCount = 5;          // ItemConfig, on the first warehouse page (PageIndex 0) at (0,0)
    private const int StartHero = 1, StartHeroSkin = 101;            // HeroConfig, HeroSkinConfig
    private static readonly int[] MatchModels = { 1001, 1002, 1003, 2001 }; // MatchModelConfig: tower 1xxx, treasure 2xxx
    // Cheat cards: MatchServer.cs StarterCheatCards. No cheat-card skins yet: CheatingCardSkinConfig is empty.

    public static readonly object Lock = new object();
    /// <summary>The token /auth_list hands out; the login server wants it in Authorization.</summary>
    public static readonly long BalanceToken = Random.Shared.NextInt64(1, long.MaxValue);

    private static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    private static long nextAccountId = 10000, nextRoleId = 20000, nextGuid = 1;

    /// <summary>
    /// Registers an account on its first log-in; later log-ins must give the same password. Returns the error text.
    /// </summary>
    public static string Login(C2A_Login req, out Account account, out int error)
    {
        account = null;
        error = 0;
        if (string.IsNullOrEmpty(req.Account))
        {
            error = ErrAccount;
            return "empty account";
        }
        if (!accounts.TryGetValue(req.Account, out account))
        {
            account = new Account { AccountId = ++nextAccountId, Name = req.Account, Password = req.Password ?? "" };
            accounts.Add(req.Account, account);
        }
        else if (account.Password != (req.Password ?? ""))
        {
            account = null;
            error = ErrPassword;
            return "wrong password";
        }
        account.Platform = req.Platform;
        account.Channel = req.Channel;
        account.Token = Random.Shared.NextInt64(1, long.MaxValue);
        return null;
    }

    public static Account ByToken(long token)
    {
        return token == 0 ? null : accounts.Values.FirstOrDefault(a => a.Token == token);
    }

    public static Account ByFightToken(long token)
    {
        return token == 0 ? null : accounts.Values.FirstOrDefault(a => a.Role != null && a.Role.FightToken == token);
    }

    /// <summary>
    /// Creates the account's role with the starting kit. Returns the error text.
    /// </summary>
    public static string CreateRole(Account a, string name, out int error)
    {
        error = 0;
        if (a.Role != null)
        {
            error = ErrRoleExists;
            return "the account already has a role";
        }
        if (name == null || name.Length < 4 || name.Length > 12)
        {
            error = ErrRoleName;
            return "the name must have 4 to 12 characters";
        }
        if (accounts.Values.Any(x => x.Role != null && x.Role.Name == name))
        {
            error = ErrRoleName;
            return "the name is taken";
        }
        Role r = new Role { RoleId = ++nextRoleId, Name = name, Cash = StartCash };
        r.Containers.Add(Container(ItemWarehouse, 0, new ItemDetail { Guid = NewGuid(), ItemId = StartItem, Count = StartItemCount, Grid = new GridPosition() }));
        r.Containers.Add(Container(SafeBox, 1));
        r.CheatCards.AddRange(StarterCheatCards());
        r.Heroes.Add(new HeroInfo { HeroId = StartHero, CurrentSkin = StartHeroSkin, HeroSkins = new List<int> { StartHeroSkin } });
        HallKit(r);
        foreach (int id in MatchModels)
        {
            r.MatchModels.Add(new MatchModelInfo { MatchId = id, MaxMemberNum = 1, MaxTeamNum = 1, CheatInfo = new List<CheatDetail>(), CurrentHero = StartHero });
        }
        r.CurrentModel = MatchModels[0];
        a.Role = r;
        return null;
    }

    private static ContainerDetail Container(int configId, byte equipped, params ItemDetail[] items)
    {
        return new ContainerDetail { Guid = NewGuid(), ConfigId = configId, IsEquipped = equipped, Items = items.ToList() };
    }

    private static string NewGuid()
    {
        return (++nextGuid).ToString();
    }

    public static RoleInfo Info(Account a)
    {
        Role r = a.Role;
        if (r == null)
        {
            return null;
        }
        return new RoleInfo
        {
            AccountId = a.AccountId, RoleId = r.RoleId, Account = a.Name, Platform = a.Platform, Channel = a.Channel,
            RoleName = r.Name, Rating = r.Rating, Cash = new List<long> { r.Cash }, Country = r.Country,
        };
    }

    /// <summary>
    /// Every role, best rating first (ties: the older role first).
    /// </summary>
    public static List<Role> Ranking()
    {
        return accounts.Values.Where(a => a.Role != null).Select(a => a.Role)
            .OrderByDescending(r => r.Rating).ThenBy(r => r.RoleId).ToList();
    }
}
