using System.Linq;

namespace soldier
{
    /// <summary>
    /// Enumeration describing the types of entities the game can (roughly) differentiate and handle
    /// </summary>
    public enum eEntityType
    {
        Cloud = 1,
        Aerith,
        Barret,
        Tifa,
        Red13,
        Cid,
        Yuffie,
        CaitSith,
        Vincent,
        FieldModel,
        Unknown,
    }

    /// <summary>
    /// Enumeration describing the different errors that can happen when loading entities parts
    /// </summary>
    public enum eErrorCodes
    {
        NO_ERROR = 0, //no error, intended
        FILE_NOT_FOUND, //file can't be found in the archives
        ILLEGAL_ENTITY, //file does not exist (yet?) in the game - we do (yet) not know what this is
        ILLEGAL_SIZE, //size of the file did not match the size in our tables. Might have been changed?
        NOT_LZSS //file was not encoded in the lzss format
    };

    /// <summary>
    /// Enumeration describing the ways of scrolling text
    /// </summary>
    public enum ScrollType : uint
    {
        None = 0,
        Instant = 1,
        Linear = 2,
        Smooth = 3
    }

    /// <summary>
    /// Enumeration describing the ways of moving a window
    /// </summary>
    public enum MvtType : uint
    {
        Instant = 0,
        Linear = 1,
        Smooth = 2
    }

    /// <summary>
    /// Enumeration describing the character IDs in the Party Selection menu (the block with Robot)
    /// </summary>
    public enum dialsCharactersID
    {
        Cloud = 234,
        Barret,
        Tifa,
        Aerith,
        Red13,
        Yuffie,
        CaitSith,
        Vincent,
        Cid
    }

    /// <summary>
    /// Enumeration describing the window types
    /// </summary>
    public enum WindowType : uint
    {
        Standard = 0,
        Clock,
        Numeric
    }

    /// <summary>
    /// Enumeration describing the window types
    /// </summary>
    public enum WindowMode : uint
    {
        Normal = 0,
        NoBackground,
        TransparentBackground
    }

    /// <summary>
    /// Enumeration describing the possibilities of values used in pre, post and soft conditions (god help me)
    /// </summary>
    public enum eValueType
    {
        PRIMITIVE = 0,
        Item,
        PartyCharacter,
        WindowCorner,
        Materia,
        Field
    }

    /// <summary>
    /// Enumeration describing the possible corners of the screen (a huge help!)
    /// </summary>
    public enum WindowCorner : uint
    {
        TopLeft = 0,
        BottomLeft,
        TopRight,
        BottomRight
    };

    /// <summary>
    /// Enumeration describing the directions a text can have when scrolling
    /// </summary>
    public enum StepType : uint
    {
        Unknown = 30,
        Linear = 1,
        Smooth = 2,
    };

    /// <summary>
    /// Enumeration describing players characters when displaying them
    /// </summary>
    public enum PartyCharacter : uint
    {
        Cloud = 0,
        Barret,
        Tifa,
        Aerith,
        Red13,
        Yuffie,
        CaitSith,
        Vincent,
        Cid,
        YoungCloud,
        Sephiroth,
        Chocobo,
        None = 254,
        None2 = 255,
    }

    /// <summary>
    /// Enumeration describing the members of the party
    /// </summary>
    public enum PartyMember : uint
    {
        First = 0,
        Second,
        Third,
        Unknown = 8
    }

    /// <summary>
    /// Enumeration describing item of the game
    /// </summary>
    public enum Item : uint
    {
        ItemPotion = 0,
        ItemHiPotion = 1,
        ItemXPotion = 2,
        ItemEther = 3,
        ItemTurboEther = 4,
        ItemElixir = 5,
        ItemMegalixir = 6,
        ItemPhoenixDown = 7,
        ItemAntidote = 8,
        ItemSoft = 9,
        ItemMaidensKiss = 10,
        ItemCornucopia = 11,
        ItemEchoScreen = 12,
        ItemHyper = 13,
        ItemTranquilizer = 14,
        ItemRemedy = 15,
        ItemSmokeBomb = 16,
        ItemSpeedDrink = 17,
        ItemHeroDrink = 18,
        ItemVaccine = 19,
        ItemGrenade = 20,
        ItemShrapnel = 21,
        ItemRightArm = 22,
        ItemHourglass = 23,
        ItemKissOfDeath = 24,
        ItemSpiderWeb = 25,
        ItemDreamPowder = 26,
        ItemMuteMask = 27,
        ItemWarGong = 28,
        ItemLocoWeed = 29,
        ItemFireFang = 30,
        ItemFireVeil = 31,
        ItemAntarcticWind = 32,
        ItemIceCrystal = 33,
        ItemBoltPlume = 34,
        ItemSwiftBolt = 35,
        ItemEarthDrum = 36,
        ItemEarthMallet = 37,
        ItemDeadlyWaste = 38,
        ItemMTentacles = 39,
        ItemStardust = 40,
        ItemVampireFang = 41,
        ItemGhostHand = 42,
        ItemVagyriskClaw = 43,
        ItemLightCurtain = 44,
        ItemLunarCurtain = 45,
        ItemMirror = 46,
        ItemHolyTorch = 47,
        ItemBirdWing = 48,
        ItemDragonScales = 49,
        ItemImpaler = 50,
        ItemShrivel = 51,
        ItemEyeDrop = 52,
        ItemMolotov = 53,
        ItemSMine = 54,
        ItemEightInchCannon = 55,
        ItemGraviball = 56,
        ItemTSBomb = 57,
        ItemInk = 58,
        ItemDazers = 59,
        ItemDragonFang = 60,
        ItemCauldron = 61,
        ItemSylkisGreens = 62,
        ItemReaganGreens = 63,
        ItemMimettGreens = 64,
        ItemCurielGreens = 65,
        ItemPahsanaGreens = 66,
        ItemTantalGreens = 67,
        ItemKrakkaGreens = 68,
        ItemGysahlGreens = 69,
        ItemTent = 70,

         // source crystals are composed of 2 ids, the upper bit tells you if it's master
        ItemPowerSource = 71,
        ItemGuardSource = 72,
        ItemMagicSource = 73,
        ItemMindSource = 74,
        ItemSpeedSource = 75,
        ItemLuckSource = 76,

        ItemZeioNut = 77,
        ItemCarobNut = 78,
        ItemPorovNut = 79,
        ItemPramNut = 80,
        ItemLasanNut = 81,
        ItemSarahaNut = 82,
        ItemLuchileNut = 83,
        ItemPepioNut = 84,
        ItemBattery = 85,
        ItemTissue = 86,
        ItemOmnislash = 87,
        ItemCatastrophe = 88,
        ItemFinalHeaven = 89,
        ItemGreatGospel = 90,
        ItemCosmoMemory = 91,
        ItemAllCreation = 92,
        ItemChaos = 93,
        ItemHighwind = 94,
        ItemSoldier35 = 95,
        ItemSuperSweeper = 96,
        ItemMasamuneBlade = 97,

        ItemSaveCrystal = 98,
        ItemCombatDiary = 99,
        ItemAutograph = 100,
        ItemGambler = 101,
        ItemDesertRose = 102,
        ItemEarthHarp = 103,
        ItemGuideBook = 104,
        ItemEmpty1 = 105,
        ItemEmpty2 = 106,
        ItemEmpty3 = 107,
        ItemEmpty4 = 108,
        ItemEmpty5 = 109,
        ItemEmpty6 = 110,
        ItemEmpty7 = 111,
        ItemEmpty8 = 112,
        ItemEmpty9 = 113,
        ItemEmpty10 = 114,
        ItemEmpty11 = 115,
        ItemEmpty12 = 116,
        ItemEmpty13 = 117,
        ItemEmpty14 = 118,
        ItemEmpty15 = 119,
        ItemEmpty16 = 120,
        ItemEmpty17 = 121,
        ItemEmpty18 = 122,
        ItemEmpty19 = 123,
        ItemEmpty20 = 124,
        ItemEmpty21 = 125,
        ItemEmpty22 = 126,
        ItemEmpty23 = 127,

        WeaponCloudBusterSword = 0x80,
        WeaponCloudMythrilSaber,
        WeaponCloudHardedge,
        WeaponCloudButterflyEdge,
        WeaponCloudEnhanceSword,
        WeaponCloudOrganics,
        WeaponCloudCrystalSword,
        WeaponCloudForceStealer,
        WeaponCloudRuneBlade,
        WeaponCloudMurasame,
        WeaponCloudNailBat,
        WeaponCloudYoshiyuki,
        WeaponCloudApocalypse,
        WeaponCloudHeavensCloud,
        WeaponCloudRagnarok,
        WeaponCloudUltimaWeapon,

        WeaponTifaLeatherGlove = 0x90,
        WeaponTifaMetalKnuckle,
        WeaponTifaMythrilClaw,
        WeaponTifaGrandGlove,
        WeaponTifaTigerFang,
        WeaponTifaDiamondKnuckle,
        WeaponTifaDragonClaw,
        WeaponTifaCrystalGlove,
        WeaponTifaMotorDrive,
        WeaponTifaPlatinumFist,
        WeaponTifaKaiserKnuckle,
        WeaponTifaWorkGlove,
        WeaponTifaPowersoul,
        WeaponTifaMasterFist,
        WeaponTifaGodsHand,
        WeaponTifaPremiumHeart,

        WeaponBarretGatlingGun = 0xa0,
        WeaponBarretAssaultGun,
        WeaponBarretCannonBall,
        WeaponBarretAtomicScissors,
        WeaponBarretHeavyVulcan,
        WeaponBarretChainsaw,
        WeaponBarretMicrolaser,
        WeaponBarretAMCannon,
        WeaponBarretWMachineGun,
        WeaponBarretDrillArm,
        WeaponBarretSolidBazooka,
        WeaponBarretRocketPunch,
        WeaponBarretEnemyLauncher,
        WeaponBarretPileBanger,
        WeaponBarretMaxRay,
        WeaponBarretMissingScore,

        WeaponRed13MythrilClip = 0xb0,
        WeaponRed13DiamondPin,
        WeaponRed13SilverBarrette,
        WeaponRed13GoldBarrette,
        WeaponRed13AdamanClip,
        WeaponRed13CrystalComb,
        WeaponRed13MagicComb,
        WeaponRed13PlusBarrette,
        WeaponRed13Centclip,
        WeaponRed13Hairpin,
        WeaponRed13SeraphComb,
        WeaponRed13BehemothHorn,
        WeaponRed13SpringGunClip,
        WeaponRed13LimitedMoon,

        WeaponAerithGuardStick = 0xbe,
        WeaponAerithMythrilRod,
        WeaponAerithFullMetalStaff,
        WeaponAerithStrikingStaff,
        WeaponAerithPrismStaff,
        WeaponAerithAuroraRod,
        WeaponAerithWizardStaff,
        WeaponAerithWizerStaff,
        WeaponAerithFairyTale,
        WeaponAerithUmbrella,
        WeaponAerithPrincessGuard,

        WeaponCidSpear = 0xc9,
        WeaponCidSlashLance,
        WeaponCidTrident,
        WeaponCidMastAx,
        WeaponCidPartisan,
        WeaponCidViperHalberd,
        WeaponCidJavelin,
        WeaponCidGrowLance,
        WeaponCidMop,
        WeaponCidDragoonLance,
        WeaponCidScimitar,
        WeaponCidFlayer,
        WeaponCidSpiritLance,
        WeaponCidVenusGospel,

        WeaponYuffie4pointShuriken = 0xd7,
        WeaponYuffieBoomerang,
        WeaponYuffiePinwheel,
        WeaponYuffieRazorRing,
        WeaponYuffieHawkeye,
        WeaponYuffieCrystalCross,
        WeaponYuffieWindSlash,
        WeaponYuffieTwinViper,
        WeaponYuffieSpiralShuriken,
        WeaponYuffieSuperball,
        WeaponYuffieMagicShuriken,
        WeaponYuffieRisingSun,
        WeaponYuffieOritsuru,
        WeaponYuffieConformer,

        WeaponCaitSithYellowMphone = 0xe5,
        WeaponCaitSithGreenMphone,
        WeaponCaitSithBlueMphone,
        WeaponCaitSithRedMphone,
        WeaponCaitSithCrystalMphone,
        WeaponCaitSithWhiteMphone,
        WeaponCaitSithBlackMphone,
        WeaponCaitSithSilverMphone,
        WeaponCaitSithTrumpetShell,
        WeaponCaitSithGoldMphone,
        WeaponCaitSithBattleTrumpet,
        WeaponCaitSithStarlightPhone,
        WeaponCaitSithHPShout,

        WeaponVincentQuicksilver = 0xf2,
        WeaponVincentShotgun,
        WeaponVincentShortbarrel,
        WeaponVincentLariat,
        WeaponVincentWinchester,
        WeaponVincentPeacemaker,
        WeaponVincentBuntline,
        WeaponVincentLongBarrelR,
        WeaponVincentSilverRifle,
        WeaponVincentSniperCR,
        WeaponVincentSupershotST,
        WeaponVincentOutsider,
        WeaponVincentDeathPenalty,
        WeaponVincentMasamune,

        ArmorBronzeBangle = 0x100,
        ArmorIronBangle,
        ArmorTitanBangle,
        ArmorMythrilArmlet,
        ArmorCarbonBangle,
        ArmorSilverArmlet,
        ArmorGoldArmlet,
        ArmorDiamondBangle,
        ArmorCrystalBangle,
        ArmorPlatinumBangle,
        ArmorRuneArmlet,
        ArmorEdincoat,
        ArmorWizardBracelet,
        ArmorAdamanBangle,
        ArmorGigasArmlet,
        ArmorImperialGuard,
        ArmorAegisArmlet,
        ArmorFourthBracelet,
        ArmorWarriorBangle,
        ArmorShinraBeta,
        ArmorShinraAlpha,
        ArmorFourSlots,
        ArmorFireArmlet,
        ArmorAuroraArmlet,
        ArmorBoltArmlet,
        ArmorDragonArmlet,
        ArmorMinervaBand,
        ArmorEscortGuard,
        ArmorMystile,
        ArmorZiedrich,
        ArmorPreciousWatch,
        ArmorChocobracelet,

        AccessoriePowerWrist = 0x120,
        AccessorieProtectVest,
        AccessorieEarring,
        AccessorieTalisman,
        AccessorieChocoFeather,
        AccessorieAmulet,
        AccessorieChampionBelt,
        AccessoriePoisonRing,
        AccessorieTouphRing,
        AccessorieCirclet,
        AccessorieStarPendant,
        AccessorieSilverGlasses,
        AccessorieHeadband,
        AccessorieFairyRing,
        AccessorieJemRing,
        AccessorieWhiteCape,
        AccessorieSprintShoes,
        AccessoriePeaceRing,
        AccessorieRibbon,
        AccessorieFireRing,
        AccessorieIceRing,
        AccessorieBoltRing,
        AccessorieTetraElemental,
        AccessorieSafetyBit,
        AccessorieFuryRing,
        AccessorieCurseRing,
        AccessorieProtectRing,
        AccessorieCatsBell,
        AccessorieReflectRing,
        AccessorieWaterRing,
        AccessorieSneakGlove,
        AccessorieHypnoCrown,
    };

    /// <summary>
    /// Enumeration describing materia of the game
    /// </summary>
    public enum Materia : uint
    {
        MPPlus = 0,
        HPPlus = 1,
        SpeedPlus = 2,
        MagicPlus = 3,
        LuckPlus = 4,
        EXPPlus = 5,
        GilPlus = 6,
        EnemyAway = 7,
        EnemyLure = 8,
        ChocoboLure = 9,
        PreEmptive = 10,
        LongRange = 11,
        MegaAll = 12,
        CounterAttack = 13,
        SlashAll = 14,
        DoubleCut = 15,
        Cover = 16,
        Underwater = 17,
        HP_MP = 18,
        WMagic = 19,
        WSummon = 20,
        WItem = 21,
        Empty1 = 22,
        All = 23,
        Counter = 24,
        MagicCounter = 25,

        MPTurbo = 26,
        MPAbsorb = 27,
        HPAbsorb = 28,
        Elemental = 29,
        AddedEffect = 30,
        SneakAttack = 31,
        FinalAttack = 32,
        AddedCut = 33,
        StealWell = 34,
        QuadraMagic = 35,
        Steal = 36,
        Sense = 37,
        Empty2 = 38,
        Throw = 39,
        Morph = 40,
        Deathblow = 41,
        Manipulate = 42,
        Mime = 43,
        EnemySkill = 44,
        Empty3 = 45,
        Empty4 = 46,
        Empty5 = 47,

        MasterCommand = 48,
        Fire = 49,
        Ice = 50,
        Earth = 51,
        Lightning = 52,
        Restore = 53,
        Heal = 54,
        Revive = 55,
        Seal = 56,
        Mystify = 57,
        Transform = 58,
        Exit = 59,
        Poison = 60,
        Gravity = 61,
        Barrier = 62,
        Empty6 = 63,
        Comet = 64,
        Time = 65,
        Empty7 = 66,
        Empty8 = 67,
        Destruct = 68,
        Contain = 69,
        FullCure = 70,
        Shield = 71,
        Ultima = 72,
        MasterMagic = 73,
        ChocoMog = 74,
        Shiva = 75,
        Ifrit = 76,
        Ramuh = 77,
        Titan = 78,
        Odin = 79,
        Leviathan = 80,
        Bahamut = 81,
        Kjata = 82,
        Alexander = 83,
        Phoenix = 84,
        NeoBahamut = 85,
        Hades = 86,
        Typoon = 87,
        BahamutZERO = 88,
        KnightsRound = 89,
        MasterSummon = 90,
        Empty9 = 91,
        Empty10 = 92,
        Empty11 = 93,
        Empty12 = 94,
        Empty13 = 95
    };

    /// <summary>
    /// Enumeration describing menu types
    /// </summary>
    public enum MenuType : uint
    {
        Credits = 5,
        CharacterNameEdit = 6,
        PartySelect = 7,
        Shop = 8,
        MainMenu = 9,

        SaveScreen = 14,
        YuffieMateriaSteal = 15,
        Unknown1 = 16,
        Unknown2 = 17,
        RemoveCloudsMateria = 18,
        RestoreCloudsMateria = 19,
        Unknown3 = 20,
        Unknown4 = 21,
        Unknown5 = 22,
        Unknown6 = 23,
        Unknown7 = 24,
        Unknown8 = 25
    };

    /// <summary>
    /// Enumeration descripbing events conditions in the text display engine
    /// </summary>
    public enum eventConditions
    {
        EQUAL = 0,
        INEQUAL,
        GREATER,
        LOWER,
        GREATER_OR_EQUAL,
        LOWER_OR_EQUAL,
        AND,
        XOR,
        OR,
        BIT,
        NOT_BIT
    };

    /// <summary>
    /// Enumeration descripbing events stocks
    /// </summary>
    public enum eventBanks
    {
        NONE,
        NULL = 0,
        FIELD = 0,
        GBYTE1,
        GWORD2,
        GBYTE3,
        GWORD4,
        LBYTE5,
        LWORD6,
        GWORD7,
        GBYTEB = 11,
        GWORDC,
        GBYTED,
        GWORDE,
        GBYTEF
    };

    /// <summary>
    /// Enumeration descripbing event flows
    /// </summary>
    public enum eventFlowTypes
    {
        BASE = 0,
        IF,
        IF_ELSE,
        IF_AND,
        IF_OR,
        REPEAT_UNTIL,
        ELSE_IF,
        JMP,
        ELSE,
        WHILE,
        GOSUB,
        INFINITE_LOOP,
        NONE
    };

    /// <summary>
    /// Various entries in the Kernel
    /// </summary>
    public enum eKernelSections
    {
        CommandDescr = 0x9,
        MagicDescr = 0xA,
        ItemDescr = 0xB,
        WeaponDescr = 0xC,
        ArmorDescr = 0xD,
        AccessoryDescr = 0xE,
        MateriaDescr = 0xF,
        KeyItemDescr = 0x10,
        CommandName = 0x11,
        MagicName = 0x12,
        ItemName = 0x13,
        WeaponName = 0x14,
        ArmorName = 0x15,
        AccessoryName = 0x16,
        MateriaName = 0x17,
        KeyItemName = 0x18,
        BattleText = 0x19,
        SummonName = 0x1A
    };

    /// <summary>
    /// Where to load the data from, for when you don't want to load the various bits from the ISO but from the ISO data folder
    /// </summary>
    public enum eLoadFromValues
    {
        ISO = 0,
        FILE
    }

    /// <summary>
    /// Various bits that can be loaded
    /// </summary>
    public enum eLoadValues
    {
        EVERYTHING = 0,
        SCRIPT_AND_EVENTS,
        MODELS
    }

    /// <summary>
    /// Event script types. This is a nonsense for us since we load everything, but they were used to load scripts.
    /// </summary>
    public enum eScriptType
    {
        None = 0,
        OnTalk = 1,
        OnTouch = 2,
        OnMiddleLine = 3,
        OnLine = 4,
        OnEnterLine = 5,
        OnLeaveLine = 6
    }

    /// <summary>
    /// The basic types an FF7 field (or world or battle or whatever) can have
    /// </summary>
    public enum RotateType : uint
    {
        ClockWise = 0,
        AntiClockWise = 1,
        Closest = 2,

        Unknown = 4,
        Unknown2 = 254
    }

    /// <summary>
    /// The types of minigames
    /// </summary>
    public enum Minigames : uint
    {
        BIKE = 0,
        RACE = 1,
        SNOWBOARD = 2,
        CONDOR = 3,
        SUBMARINE = 4,
        SPEED = 5,
        SNOWBOARD_GOLD = 6
    }

    /// <summary>
    /// Different character encodings used in FF7
    /// </summary>
    public enum eAsciiTableRegion
    {
        PAL,
        NTSC,
        CUSTOM
    }
    /// <summary>
    /// Different character encodings used in FF7, depending on whether you're reading field data or kernel data
    /// </summary>
    public enum eAsciiTableData
    {
        FIELD = 1,
        KERNEL
    }
}
