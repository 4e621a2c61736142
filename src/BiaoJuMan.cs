/*
 * Holds the state of one BiaoJu run: the YunBiaoIng flag, timing, HP and state values, the
 * BiaoJuProtoType in use and a list of JieBiaoInfo entries. Clean resets the run and then calls
 * CleanBiaoChe. CleanBiaoChe clears only the prototype, the JieBiao list, HP and the go-away flag,
 * so calling it alone keeps YunBiaoIng, the duration and the state.
 */
using System.Collections.Generic;
using UnityEngine;

    public class BiaoJuMan
    {
        public class JieBiaoInfo
        {
            public uint playerId;
            public string name;
        }

        public List<JieBiaoInfo> m_bJiebiaoInfos = new List<JieBiaoInfo>();

        private bool __yunbiao = false;
		public float m_durationTime = 0;
		public float m_biaoJuHp = 1.0f;
		public int m_biaoJuState = 0;
		public int m_biaoJuRevies = 0;
	
        public bool YunBiaoIng
        {
            get
            {
                return __yunbiao;
            }
            set
            {
                // Only a true-to-false change drops biaoJuPrototype. Setting true, or setting
                // false while already false, leaves it as it is.
                if (__yunbiao && !value)
                {
					biaoJuPrototype = null;
                }
                __yunbiao = value;
            }
        }

        private bool m_biaojuGoAway_val = false;
        public bool m_biaoJuGoAway { set {
            if (m_biaojuGoAway_val != value)
            {
				m_biaojuGoAway_val = value;

            }
            } get
        {
            return m_biaojuGoAway_val;
        }
        }

        public BiaoJuProtoType biaoJuPrototype;
        public uint times;
        public uint attackTimes;
        public uint biaoJuState;
        public bool CanBeReward;

        public float remainMoneyAsp;
        public float remainBmoneyAsp;

        /// <summary>
        /// Leaves times, attackTimes, biaoJuState, m_biaoJuRevies and the remain*Asp values
        /// untouched.
        /// </summary>
        public void Clean()
        {
            // Clearing this flag nulls the prototype only when a run was active, so the explicit
            // null below covers the case where it was already false.
            YunBiaoIng = false;
            m_durationTime = 0;
			m_biaoJuState = 0;
			m_biaoJuHp = 1f;
            m_biaoJuGoAway = false;
            biaoJuPrototype = null;
            CanBeReward = false;

            CleanBiaoChe();
		}

		public void CleanBiaoChe()
		{
			biaoJuPrototype = null;
            m_bJiebiaoInfos.Clear();
			m_biaoJuHp = 1.0f;
			m_biaoJuGoAway = false;
        }
    }
