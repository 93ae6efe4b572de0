using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the player's loop the way a user does, each test on a PlayerPrefs file of its own.
/// </summary>
public static class Play
{
    public static void NewPrefs()
    {
        Engine.prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        FreshStatics();
    }

    /// <summary>
    /// The game's static state as at a program start: every static field of the game's types back
    /// to its initial value. Without it, with no save to load, UserData.LoadGameData would leave
    /// the last test's game (and its threats) in place. The last test's objects go first, so that
    /// their OnDisable and OnDestroy don't reach the fresh state.
    /// </summary>
    public static void FreshStatics()
    {
        Engine.Reset();
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                // Reflection's Invoke skips a type initializer that has run; a call in IL runs it.
                DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = init.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)init.CreateDelegate(typeof(Action)))();
            }
        }
    }

    /// <summary>
    /// Runs the commands from the first scene and returns what the player printed.
    /// </summary>
    public static string Run(string firstScene, params string[] commands)
    {
        StringWriter output = new StringWriter();
        Player.Run(firstScene, new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }
}

/// <summary>
/// The player's input, one command a line from a script, so that a test can look at the game
/// between its commands.
/// </summary>
public sealed class Steps : TextReader
{
    readonly IEnumerator<string> steps;

    public Steps(IEnumerable<string> steps)
    {
        this.steps = steps.GetEnumerator();
    }

    public override string ReadLine()
    {
        return steps.MoveNext() ? steps.Current : null;
    }
}

/// <summary>
/// A stroke for each sign, as screen points for the player's draw command (notes of the
/// recogniser's library: each scores above 0.97 for its own sign).
/// </summary>
public static class Strokes
{
    public const string Love = "960,625 972,659 998,686 1031,701 1068,700 1102,685 1127,658 1139,624 1136,587 1120,554 1096,525 1069,500 1041,476 1013,451 987,425 966,395 933,425 907,451 879,476 851,500 824,525 800,554 784,587 781,624 793,658 818,685 852,700 889,701 922,686 948,659 960,625";
    public const string Rain = "870,720 899,708 928,697 957,685 986,674 1015,662 1044,650 1027,639 998,627 969,615 940,604 911,592 882,581 887,569 916,557 945,546 975,534 1004,523 1033,511 1038,499 1009,488 980,476 951,465 922,453 893,441 876,430 905,418 934,406 963,395 992,383 1021,372 1050,360";
    public const string Ray = "780,720 820,720 859,720 899,720 939,720 978,720 1018,720 1058,720 1097,720 1137,720 1114,694 1086,666 1058,638 1030,610 1002,582 974,554 946,526 918,498 890,470 862,442 834,414 806,386 783,360 823,360 862,360 902,360 942,360 981,360 1021,360 1061,360 1100,360 1140,360";
    public const string Light = "960,720 924,716 889,705 857,688 830,664 807,635 791,603 782,567 780,531 786,495 798,461 818,430 843,403 873,383 906,368 942,361 978,361 1014,368 1047,383 1077,403 1102,430 1122,461 1134,495 1140,531 1138,567 1129,603 1113,635 1090,664 1063,688 1031,705 996,716 960,720";
    public const string Sound = "965,562 953,603 908,609 874,579 868,534 891,493 931,471 977,472 1018,494 1044,532 1053,578 1043,623 1017,661 979,687 933,698 887,693 845,674 811,642 789,601 780,555 785,509 802,466 831,430 869,402 912,386 959,382 1005,389 1047,408 1084,437 1112,474 1131,516 1140,562";
    public const string Wind = "1045,661 1033,683 1015,701 993,714 969,720 943,718 919,710 899,696 883,676 873,653 870,628 874,603 885,580 902,561 923,548 947,541 973,539 997,532 1018,519 1035,500 1046,477 1050,452 1047,427 1037,404 1021,384 1001,370 977,362 951,360 927,366 905,379 887,397 875,419";
    public const string Gold = "780,360 797,394 814,427 830,461 847,494 864,528 881,562 898,595 914,629 931,663 948,696 965,710 982,677 998,643 1015,609 1032,576 1049,542 1066,509 1083,475 1099,441 1116,408 1133,374 1118,360 1081,360 1043,360 1005,360 968,360 930,360 893,360 855,360 818,360 780,360";
}
