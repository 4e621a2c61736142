// Stand-in for the game's servers: the accounts and characters of one run, kept in memory and shared by the
// global and the game connections.
using System.Collections.Generic;

public class Store
{
    public class Account
    {
        public uint Id;
        public string Name;
        public string Password;
        public List<Character> Characters = new List<Character>();
    }

    public class Character
    {
        public ulong Guid;
        public string Name;
        public uint Cls;
        public uint Level = 1;
    }

    private readonly List<Account> m_accounts = new List<Account>();
    private readonly List<Character> m_characters = new List<Character>();

    // Null when the name is taken.
    public Account Register(string name, string password)
    {
        lock (this)
        {
            if (Find(name) != null)
                return null;
            Account account = new Account();
            account.Id = (uint)m_accounts.Count + 1;
            account.Name = name;
            account.Password = password;
            m_accounts.Add(account);
            return account;
        }
    }

    public Account Find(string name)
    {
        lock (this)
        {
            return m_accounts.Find(a => a.Name == name);
        }
    }

    public Account Find(uint id)
    {
        lock (this)
        {
            return m_accounts.Find(a => a.Id == id);
        }
    }

    // Null when a character of any account has the name. The guid holds the player type in its high half, as
    // ObjectDef.MAKE_GUID builds it, and a number of this run in its low half.
    public Character Create(Account account, string name, uint cls)
    {
        lock (this)
        {
            if (m_characters.Exists(c => c.Name == name))
                return null;
            Character character = new Character();
            character.Guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, (ulong)m_characters.Count + 1);
            character.Name = name;
            character.Cls = cls;
            m_characters.Add(character);
            account.Characters.Add(character);
            return character;
        }
    }

    public List<Character> CharactersOf(Account account)
    {
        lock (this)
        {
            return new List<Character>(account.Characters);
        }
    }
}
