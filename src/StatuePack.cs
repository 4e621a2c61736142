/*
 * Carries one player's appearance: id, name, class, a sub-title byte, face, hair, body and
 * headwear ids with their colours, a weapon id, and weapon effect values.
 */
using System;
using UnityEngine;

public class StatuePack
    {
        public uint playerId;
		public Byte subTitle;
        public uint face;
        public uint faceColor;
        public uint hair;
        public uint hairColor;
        public uint body;
        public uint bodyColor;
        public uint headwear;
        public uint headwearColor;
        public uint weapon;
		public string name;
		public Byte playerClass;

        public uint weaponEffectId;
        public uint weaponEffectLevel;
        public uint activationEffect;


    }
