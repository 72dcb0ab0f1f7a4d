// Plain stand-in of Fungus (the dialogue package), not Fungus itself: a flowchart of named blocks
// whose commands, given by the scene as a flowchart asset would, run in turn as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public enum ExecutionState { Idle, Executing }

    public class Block
    {
        public Block(string blockName) { BlockName = blockName; }
        public string BlockName { get; }
        public ExecutionState State { get; internal set; }
        // Each command runs in turn; what it returns (a WaitForSeconds, say) is waited for, null goes on.
        public readonly List<Func<object>> CommandList = new List<Func<object>>();
    }

    public class Flowchart : MonoBehaviour
    {
        readonly Dictionary<string, Block> blocks = new Dictionary<string, Block>();
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void AddBlock(Block block) => blocks[block.BlockName] = block;
        public bool HasBlock(string blockName) => blocks.ContainsKey(blockName);
        public Block FindBlock(string blockName) => blocks.TryGetValue(blockName, out Block b) ? b : null;
        public int GetIntegerVariable(string key) => integers.TryGetValue(key, out int v) ? v : 0;
        public void SetIntegerVariable(string key, int value) => integers[key] = value;

        public bool ExecuteBlock(string blockName)
        {
            Block block = FindBlock(blockName);
            if (block == null || block.State == ExecutionState.Executing) return false;
            StartCoroutine(Execute(block));
            return true;
        }

        IEnumerator Execute(Block block)
        {
            block.State = ExecutionState.Executing;
            try
            {
                foreach (Func<object> command in block.CommandList)
                {
                    object wait = command();
                    if (wait != null) yield return wait;
                }
            }
            finally { block.State = ExecutionState.Idle; }
        }
    }
}
