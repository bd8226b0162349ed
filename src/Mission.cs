/*
 * Holds two static lookup tables for missions. CoreList holds 36 text templates with bracketed
 * tokens such as [MODE] and [X]. MissionList builds 100 concrete missions, each pairing one
 * template with target numbers and a game mode. Templates are shared by index, so one wording
 * serves many missions with different targets. For example, template 0 appears with targets from
 * 200 to 9000 across three modes. Nothing here is computed at run time; both arrays are filled
 * once during the class's static initialization and only read afterwards.
 */
using UnityEngine;

/// <summary>
/// Declares only static fields, so callers read the tables through the type name without creating
/// an instance. Both arrays are marked readonly, but that only fixes which array each field refers
/// to. Elements can still be replaced through the index, so code that edits an entry changes it for
/// every later reader.
/// </summary>
public class Mission {

    /// <summary>
    /// For positions 1 to 35 the array index equals the entry's missionID, so CoreList[n] picks the
    /// template whose missionID is n. Entry 0 sets no missionID and keeps that field's default.
    /// Templates 0 to 25 start with the [MODE] token. Templates 26 and 27 name their mode in the
    /// text, and 28 to 31 do the same. Templates 32 to 35 carry no [X] target. hasTemp2 is set on
    /// exactly 25 to 28, the entries that carry a second token ([GK], [MT] or [R]) besides [X].
    /// hasTemp1 is set on 29 to 31. Reordering or inserting entries would shift every CoreList[n]
    /// reference in MissionList.
    /// </summary>
    public static readonly CoreMission[] CoreList = new CoreMission[]{
        //0-5
        new CoreMission() { text = "[MODE] MODUNDA [X] PUANI GEÇ"  },
        new CoreMission() { missionID = 1, text = "[MODE] MODUNDA TAM [X] PUAN YAP" },
        new CoreMission() { missionID = 2, text = "[MODE] MODUNDA [X] GOL AT" },
        new CoreMission() { missionID = 3, text = "[MODE] MODUNDA ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 4, text = "[MODE] MODUNDA \"30\"'DAN [X] GOL AT" },
        new CoreMission() { missionID = 5, text = "[MODE] MODUNDA \"60\"'DAN [X] GOL AT" },
        //6-10
        new CoreMission() { missionID = 6, text = "[MODE] MODUNDA \"90\"'DAN [X] GOL AT" },
        new CoreMission() { missionID = 7, text = "[MODE] MODUNDA \"30\"'DAN ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 8, text = "[MODE] MODUNDA \"60\"'DAN ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 9, text = "[MODE] MODUNDA \"90\"'DAN ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 10, text = "[MODE] MODUNDA [X] KEZ DİREĞE ÇARPTIR " },
        //11-15
        new CoreMission() { missionID = 11, text = "[MODE] MODUNDA [X] KEZ ÜST ÜSTE DİREĞE ÇARPTIR" },
        new CoreMission() { missionID = 12, text = "[MODE] MODUNDA [X] KEZ DİREĞE ÇARPTIRARAK GOL AT" },
        new CoreMission() { missionID = 13, text = "[MODE] MODUNDA [X] TANE x2 BONUSU TOPLA" },
        new CoreMission() { missionID = 14, text = "[MODE] MODUNDA [X] TANE x4 BONUSU TOPLA" },
        new CoreMission() { missionID = 15, text = "[MODE] MODUNDA [X] TANE TOP BONUSU KAZAN" },
        //16-20
        new CoreMission() { missionID = 16, text = "[MODE] MODUNDA [X] TANE ZAMAN BONUSU KAZAN" },
        new CoreMission() { missionID = 17, text = "[MODE] MODUNDA SARI HEDEFE [X] GOL AT" },
        new CoreMission() { missionID = 18, text = "[MODE] MODUNDA SARI HEDEFE ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 19, text = "[MODE] MODUNDA KIRMIZI HEDEFE [X] GOL AT" },
        new CoreMission() { missionID = 20, text = "[MODE] MODUNDA KIRMIZI HEDEFE ÜST ÜSTE [X] GOL AT" },
        //21-25
        new CoreMission() { missionID = 21, text = "[MODE] MODUNDA MAVİ HEDEFE [X] GOL AT" },
        new CoreMission() { missionID = 22, text = "[MODE] MODUNDA MAVİ HEDEFE ÜST ÜSTE [X] GOL AT" },
        new CoreMission() { missionID = 23, text = "[MODE] MODUNDA [X] KEZ BARAJA ÇARPTIR" },
        new CoreMission() { missionID = 24, text = "[MODE] MODUNDA ÜST ÜSTE [X] KEZ BARAJA ÇARPTIR" },
        new CoreMission() { missionID = 25, text = "[MODE] MODUNDA [GK]. KALECİYE [X] GOL AT", hasTemp2=1 },
        //26-27
        new CoreMission() { missionID = 26, text = "TOP SURME MODUNDA [MT]  [X] GOL AT", hasTemp2=1  },
        new CoreMission() { missionID = 27, text = "TOP SURME MODUNDA [MT] METREDEN [X] KEZ DİREĞE ÇARPTIR", hasTemp2=1  },
        //28-31
        new CoreMission() { missionID = 28, text = "MULTIPLAYER MODUNDA [R]. ODADA [X] PUAN YAP", hasTemp2=1  },
        new CoreMission() { missionID = 29, text = "MULTIPLAYER MODUNDA [X] MAÇ KAZAN", hasTemp1=1  },
        new CoreMission() { missionID = 30, text = "MULTIPLAYER MODUNDA ÜST ÜSTE [X] MAÇ KAZAN", hasTemp1=1  },
        new CoreMission() { missionID = 31, text = "MULTIPLAYER MODUNDA FACEBOOK ARKADAŞLARINLA [X] MAÇ YAP", hasTemp1=1  },
        //32-35
        new CoreMission() { missionID = 32, text = "FACEBOOK'TA BEĞEN"  },
        new CoreMission() { missionID = 33, text = "GOOGLE+ İLE PAYLAŞ"  },
        new CoreMission() { missionID = 34, text = "FACEBOOK'TAN [X] ARKADAŞINI DAVET ET"  },
        new CoreMission() { missionID = 35, text = "PLAY STORE'DA UYGULAMAYA 5 YILDIZ VER"  },
    };

    /// <summary>
    /// The explicit size 100 must equal the initializer count, or the code does not compile, so
    /// adding or removing a mission means changing both. Each //NN marker gives the index of the
    /// entry below it. From 85 on, the groups hold 4, 5, 5 and 1 entries, so the markers jump to
    /// 89, 94 and 99. This field must stay below CoreList, because static initializers run in
    /// declaration order; moved above, CoreList would still be null when indexed. Index 14, for
    /// example, pairs template 25 (hasTemp2, tokens [GK] and [X]) with number1 = 2, number2 = 1 and
    /// TimeAttack. Every entry using template 25, 26 or 27 sets number2, and entries that omit it
    /// keep its default.
    /// </summary>
    public static readonly MissionListItem[] MissionList = new MissionListItem[100]{

        //00

        new MissionListItem(){ mission = CoreList[0], number1 = 600, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[2], number1 = 2, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[17], number1 = 1, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[6], number1 = 1, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[3], number1 = 3, mode = GameModes.TimeAttack },

        //05
        new MissionListItem(){ mission = CoreList[1], number1 = 120, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[3], number1 = 4, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[17], number1 = 2, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[0], number1 = 200, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[5], number1 = 2, mode = GameModes.Arcade },

        //10
        new MissionListItem(){ mission = CoreList[0], number1 = 800, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[3], number1 = 3, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[6], number1 = 2, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[1], number1 = 300, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[25], number1 = 2, number2 = 1, mode = GameModes.TimeAttack },

        //15
        new MissionListItem(){ mission = CoreList[3], number1 = 5, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[0], number1 = 1000, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[10], number1 = 1, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[14], number1 = 1, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[19], number1 = 3, mode = GameModes.TimeAttack },

        //20

        new MissionListItem(){ mission = CoreList[0], number1 = 1500, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[17], number1 = 3, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[25], number1 = 5, number2 = 1, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 820, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[10], number1 = 1, mode = GameModes.NotMiss },

        //25
        new MissionListItem(){ mission = CoreList[1], number1 = 340, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[19], number1 = 7, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[8], number1 = 2, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[12], number1 = 1, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[10], number1 = 3, mode = GameModes.Arcade },

        //30
        new MissionListItem(){ mission = CoreList[12], number1 = 1, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[23], number1 = 2, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[1], number1 = 960, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[16], number1 = 2, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[0], number1 = 2200, mode = GameModes.Arcade },

        //35
        new MissionListItem(){ mission = CoreList[25], number1 = 1, number2 = 3, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 640, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[9], number1 = 5, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[13], number1 = 1, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[18], number1 = 3, mode = GameModes.TimeAttack },

        //40
        new MissionListItem(){ mission = CoreList[1], number1 = 2000, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[12], number1 = 3, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[25], number1 = 3, number2 = 2, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[11], number1 = 6, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[17], number1 = 5, mode = GameModes.TimeAttack },

        //45
        new MissionListItem(){ mission = CoreList[1], number1 = 980, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[12], number1 = 1, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[10], number1 = 4, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[21], number1 = 3, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[0], number1 = 3000, mode = GameModes.TimeAttack },

        //50
        new MissionListItem(){ mission = CoreList[0], number1 = 3200, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[3], number1 = 20, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[1], number1 = 1460, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[4], number1 = 7, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[18], number1 = 7, mode = GameModes.TimeAttack },

        //55
        new MissionListItem(){ mission = CoreList[1], number1 = 1680, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[6], number1 = 7, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[25], number1 = 5, number2 = 3, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[0], number1 = 1500, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[8], number1 = 5, mode = GameModes.Arcade },

        //60
        new MissionListItem(){ mission = CoreList[1], number1 = 2040, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[25], number1 = 1, number2 = 3, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[10], number1 = 7, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[0], number1 = 2500, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[9], number1 = 10, number2 = 4, mode = GameModes.NotMiss },

        //65
        new MissionListItem(){ mission = CoreList[17], number1 = 9, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[23], number1 = 10, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[25], number1 = 5, number2 = 3, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[1], number1 = 1740, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[4], number1 = 8, mode = GameModes.Arcade },

        //70
        new MissionListItem(){ mission = CoreList[13], number1 = 3, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[25], number1 = 1, number2 = 5, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[3], number1 = 25, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[0], number1 = 3000, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 3450, mode = GameModes.Arcade },

        //75
        new MissionListItem(){ mission = CoreList[22], number1 = 5, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[15], number1 = 4, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[25], number1 = 5, number2 = 5, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 2300, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[11], number1 = 8, mode = GameModes.Arcade },

        //80
        new MissionListItem(){ mission = CoreList[25], number1 = 1, number2 = 4, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[5], number1 = 10, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[10], number1 = 11, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[15], number1 = 3, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[1], number1 = 2680, mode = GameModes.TimeAttack },

        //85
        new MissionListItem(){ mission = CoreList[26], number1 = 5, number2 = 25, mode = GameModes.Dribbling },
        new MissionListItem(){ mission = CoreList[16], number1 = 5, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 5420, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[27], number1 = 2, number2 =20, mode = GameModes.Dribbling }, //DRIBBLE

        //89
        new MissionListItem(){ mission = CoreList[14], number1 = 5, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[27], number1 = 5, number2 =25, mode = GameModes.Dribbling },  //DRIBBLE
        new MissionListItem(){ mission = CoreList[1], number1 = 3640, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[25], number1 = 1, number2 = 6, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[26], number1 = 15, number2 = 20, mode = GameModes.Dribbling },
        
        //94
        new MissionListItem(){ mission = CoreList[13], number1 = 7, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[9], number1 = 15, mode = GameModes.NotMiss },
        new MissionListItem(){ mission = CoreList[0], number1 = 9000, mode = GameModes.Arcade },
        new MissionListItem(){ mission = CoreList[11], number1 = 12, mode = GameModes.TimeAttack },
        new MissionListItem(){ mission = CoreList[1], number1 = 6400, mode = GameModes.NotMiss },
        
        //99
        new MissionListItem(){ mission = CoreList[7], number1 = 15, mode = GameModes.Arcade },
        
    };
}
