/*
 * Holds server selection data: recommended and last-used servers, server lists keyed by an int,
 * the login page and server counts. Setting TotalServerNum recomputes pageSize as the number of
 * GameUIServerSelector.SERVER_PAGE_NUM-sized pages needed.
 */
using System.Collections.Generic;

using ZalleVik;
public class ServerListConfig
    {
        public int pageSize;
        public int loginPage;	//上次的登入页数
        
        
        
        private uint totalServerNum;
        public uint serverNum;	//有效的服务器数目 ,使用于查货功能
		public List<ServerItem> loginServerItem = new List<ServerItem>();
        
		public List<UIItemData> _recommand = new List<UIItemData>();
        public List<UIItemData> _lastServerList = new List<UIItemData>();
        public Dictionary<int, List<UIItemData>> _serverList = new Dictionary<int, List<UIItemData>>();

        public uint TotalServerNum
        {
            get { return totalServerNum; }

			set
			{
				// Recomputes only when the value changes. For example, with SERVER_PAGE_NUM at 10,
				// 25 servers give page 2 and left 5, so pageSize 3; 20 servers give 2.
				if(totalServerNum != value)
				{
					totalServerNum = value;
					int page = (int)totalServerNum/GameUIServerSelector.SERVER_PAGE_NUM;
					int left = (int)totalServerNum%GameUIServerSelector.SERVER_PAGE_NUM;
					pageSize = page + (left==0?0:1);
				}
			}
        }


        /// <summary>
        /// Leaves loginServerItem, the counts and pageSize unchanged.
        /// </summary>
        public void Clear()
        {
            _serverList.Clear();
            _lastServerList.Clear();
            _recommand.Clear();
        }
    }
