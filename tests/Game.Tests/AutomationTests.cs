using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// N12: a data-driven script, in the byte form AutomatData reads, run by the server's
// SMSG_RUN_SCRIPT on the scene's AutomatComponent through AutomatManager's commands.
public class AutomationTests
{
    class Code
    {
        readonly MemoryStream m_Bytes = new MemoryStream();
        void Int(int v) { m_Bytes.Write(BitConverter.GetBytes(v), 0, 4); }
        void Text(string v) { Int(v.Length); m_Bytes.Write(Encoding.ASCII.GetBytes(v), 0, v.Length); }
        public Code Num(float v) { Int((int)AutomatCommon.EInstr.CONSTANT); m_Bytes.Write(BitConverter.GetBytes(v), 0, 4); return this; }
        public Code Str(string v) { Int((int)AutomatCommon.EInstr.STRING); Text(v); return this; }
        public Code Op(AutomatCommon.EInstr op) { Int((int)op); return this; }
        public Code Call(string name, int argc) { Int((int)AutomatCommon.EInstr.FUNC); Int(0); Int(argc); Text(name); return this; }
        public byte[] Bytes { get { return m_Bytes.ToArray(); } }
    }

    class State
    {
        public string Name;
        public int Kind;
        public List<Code> Do = new List<Code>();
        public List<KeyValuePair<int, Code>> Go = new List<KeyValuePair<int, Code>>();
        public State(string name, int kind = 0) { Name = name; Kind = kind; }
        public State Run(Code code) { Do.Add(code); return this; }
        public State To(int target, Code when) { Go.Add(new KeyValuePair<int, Code>(target, when)); return this; }
    }

    static Code Deactivate(string name)
    {
        return new Code().Num(0).Str(name).Call("ActiveGameObject", 2);
    }

    static void Int(Stream s, int v) { s.Write(BitConverter.GetBytes(v), 0, 4); }

    static void Instruction(Stream s, Code code)
    {
        byte[] b = code.Bytes;
        Int(s, b.Length);
        s.Write(b, 0, b.Length);
        Int(s, 0);
    }

    static void RunScript(uint id, params State[] states)
    {
        MemoryStream file = new MemoryStream();
        Int(file, 1);
        Int(file, 0);
        Int(file, 0);
        Int(file, states.Length);
        foreach (State state in states)
        {
            Int(file, state.Name.Length);
            file.Write(Encoding.ASCII.GetBytes(state.Name), 0, state.Name.Length);
            Int(file, state.Kind);
            Int(file, state.Do.Count);
            state.Do.ForEach(c => Instruction(file, c));
            Int(file, state.Go.Count);
            foreach (KeyValuePair<int, Code> t in state.Go)
            {
                Int(file, t.Key);
                Instruction(file, t.Value);
            }
        }
        AutomatData data = new AutomatData();
        data.Load(new MemoryStream(file.ToArray()), id);
        Automat.m_FileAutomatData[id] = data;
        NetPacket run = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_RUN_SCRIPT);
        run.Write(id);
        Client.Receive(run);
    }

    [Fact]
    public void AServerScriptWaitsActsAndExits()
    {
        Client.EnterWorld();
        GameObject gate = new GameObject("ScriptGate");
        RunScript(91001,
            new State("Entry").Run(new Code().Num(0.5f).Call("WaitForSeconds", 1)).To(1, new Code().Call("IsTimeCountEnd", 0)),
            new State("Open").Run(Deactivate("ScriptGate")).To(2, new Code().Num(1)),
            new State("exit"));
        Assert.True(gate.activeSelf);
        Assert.True(Client.RunUntil(() => !gate.activeSelf, 5), "the script did not act");
        UnityEngine.Object.Destroy(gate);
    }

    // A decision state takes the branch whose value equals its selector (7 - 5); a transition
    // holds when its condition (3 > 2) is nonzero.
    [Fact]
    public void ADecisionStateTakesTheBranchItsExpressionSelects()
    {
        Client.EnterWorld();
        GameObject one = new GameObject("Branch1"), two = new GameObject("Branch2"), last = new GameObject("Branch3");
        RunScript(91002,
            new State("Entry", 2).Run(new Code().Num(5).Num(7).Op(AutomatCommon.EInstr.OP_SUB))
                .To(1, new Code().Num(1)).To(2, new Code().Num(2)),
            new State("One").Run(Deactivate("Branch1")).To(4, new Code().Num(1)),
            new State("Two").Run(Deactivate("Branch2")).To(3, new Code().Num(2).Num(3).Op(AutomatCommon.EInstr.CMP_GT)),
            new State("Three").Run(Deactivate("Branch3")).To(4, new Code().Num(1)),
            new State("exit"));
        Client.Frames(3);
        Assert.True(one.activeSelf);
        Assert.False(two.activeSelf);
        Assert.False(last.activeSelf);
        UnityEngine.Object.Destroy(one);
        UnityEngine.Object.Destroy(two);
        UnityEngine.Object.Destroy(last);
    }

    // The shipped script 101 (scriptsclient.txt, in the Graphml bundle) loads through the program's
    // own path and has the elder speak.
    [Fact]
    public void AShippedScriptLoadsFromItsBundleAndRuns()
    {
        Client.EnterWorld();
        NetPacket run = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_RUN_SCRIPT);
        run.Write(101u);
        Client.Receive(run);
        Assert.True(Client.RunUntil(() => Client.IsOpen("NpcChatForm"), 5), "the script did not run");
        Client.Shows("NpcChatForm/leftDailog1: The wolves grow bolder every night.");
        Client.CloseAll();
    }
}
