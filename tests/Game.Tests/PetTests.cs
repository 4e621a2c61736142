using Xunit;
using ZalleVik;

// Pets, opened from the character panel: the fighting list, a pet's page, sending it to
// fight, the level that opens pets, and capturing one.
public class PetTests
{
    const uint FoxEgg = 9710101, FoxSoul = 9710102, Essence = 10218005;

    // The server's mount and pet list (SMSG_MOUNT_QUERY_RESP) with the Ember Fox (item_pet 9700101).
    static void GiveFox(bool equipped)
    {
        // Fields go in the order the list handler reads them: the hero's guid, 1, 601, the fox's
        // item id and the fighting flag. After that come seven values, zero except the seventh, an
        // empty string and 32 zeros. The fight request later carries the 601 back.
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_QUERY_RESP);
        p.Write(Hero.MyHero.Guid);
        p.Write(1u);
        p.Write(601u);
        p.Write(9700101u);
        p.Write(equipped);
        for (int i = 0; i < 7; i++)
        {
            p.Write(i == 6 ? 1u : 0u);
        }
        p.Write(string.Empty);
        for (int i = 0; i < 32; i++)
        {
            p.Write(0u);
        }
        Client.Receive(p);
    }

    static void OpenPets(int level)
    {
        Client.EnterWorld();
        Client.Level(level);
        Client.Click("MainView/OnClickHead");
        Client.Wait("CharacterForm");
        // The hint is taken before the pet button is clicked, so a hint left over from earlier
        // cannot stand in for the one this click gives.
        Client.Hint(true);
        Client.Click("CharacterForm/OnClickAnimal");
    }

    static void CloseAll()
    {
        Client.CloseAll();
        // OpenPets sets the level again on every call, so level 1 here only matters for code that
        // reads the level outside it.
        Client.Level(1);
    }

    [Fact]
    public void APetIsPickedFromTheCharacterPanelAndSentToFight()
    {
        Client.EnterWorld();
        // The list arrives before the panel opens, so the panel's first draw already holds the
        // fox.
        GiveFox(false);
        OpenPets(10);
        try
        {
            // A pet shows as its icon in a place of a grid: the fox waits among the pets, no place fights.
            Client.Wait("PetFightView");
            Client.Shows("PetFightView/gridPet/1000");
            Assert.DoesNotContain("PetFightView/gridPet/1001", Client.Screen());
            Assert.DoesNotContain("PetFightView/gridEquip/", Client.Screen());
            Client.Click("AnimalViewForm/OnClickAnimalView");
            Client.Wait("AnimalView");
            Assert.Contains("AnimalView/petName: Ember Fox", Client.Screen());
            Client.Click("AnimalView/OnClickFight");
            // 5902000000000000 is 601 as four little-endian bytes (601 = 0x0259, giving 59 02 00
            // 00) followed by four zero bytes.
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_MOUNT_EQUIP(532) seq=") && Client.ServerLog.Contains("5902000000000000"), 10), Client.ServerLog);
            Client.Click("AnimalViewForm/OnClickPetFight");
            // The fox only moves to the fighting grid once the server's list marks it as fighting.
            // The two frames give both grids time to redraw.
            GiveFox(true);
            Client.Frames(2);
            // The fox fights in the first place of the fighting pets; the other places stay empty.
            Client.Shows("PetFightView/gridEquip/1000");
            Assert.DoesNotContain("PetFightView/gridEquip/1001", Client.Screen());
            Assert.DoesNotContain("PetFightView/gridPet/1000", Client.Screen());
        }
        finally
        {
            CloseAll();
        }
    }

    // The hatch tab (item_pet_exchange): five Fox Souls and their silver make a Fox Egg; the egg, picked
    // from its tip, hatches the Ember Fox for its silver and an Essence.
    [Fact]
    public void SoulsCombineIntoAnEggAndTheEggHatchesItsPet()
    {
        Client.EnterWorld();
        // With no silver and only three souls, the consume grid reads 0/100 and 3/5, and the first
        // combine is refused for silver.
        Client.Money(CurrencyType.eSilver, 0);
        Items.Bag(901, FoxSoul, 20, 3, 902, FoxEgg, 21, 1);
        OpenPets(10);
        try
        {
            Client.Click("AnimalViewForm/OnClickPetHatchBag");
            Client.Shows("PetHatchBagView/m_ItemGrird/1000/m_lblName: Fox Soul", "PetHatchBagView/m_ConsumeGrid/1000/m_lblNumber: 0/100",
                "PetHatchBagView/m_ConsumeGrid/1001/m_lblNumber: 3/5");
            Client.Click("PetHatchBagView/OnClickCoalesceEgg");
            Assert.Equal("Not enough Silver.", Client.Hint(true));
            Client.Money(CurrencyType.eSilver, 1000);
            // The bag is refilled with five souls and an Essence, so the same click now sends the
            // exchange.
            Items.Bag(901, FoxSoul, 20, 5, 902, FoxEgg, 21, 1, 903, Essence, 22, 1);
            Client.Click("PetHatchBagView/OnClickCoalesceEgg");
            Assert.EndsWith("152a9400", Client.Last("CMSG_ITEM_EGG_EXCHANGE("));

            Client.Click("PetHatchBagView/OnClickBagEgg");
            Client.Frames(2);
            Client.Click("PetHatchBagView/m_ItemGrird/1000");
            Client.Click("GameTips/OnClickUse");
            // The egg's hatch cost reads 1000/200, the 1000 being the silver set above.
            Client.Shows("PetHatchBagView/m_ItemGrird/1000/m_lblName: Fox Egg", "PetHatchBagView/m_ConsumeGrid/1000/m_lblNumber: 1000/200",
                "PetHatchBagView/m_ConsumeGrid/1001/m_lblName: Essence");
            Client.Click("PetHatchBagView/OnClickCoalescePet");
            Assert.EndsWith("152a9400", Client.Last("CMSG_ITEM_PET_EXCHANGE("));
            Packets.Receive(Opcodes.SMSG_PET_EXCHANGE, 0u, 9700101u);
            // StripSymbols removes the NGUI colour markup so only the words are compared.
            Assert.Equal("You got Ember Fox.", NGUIText.StripSymbols(Client.Hint(true)));
        }
        finally
        {
            // Silver is set back to zero for the tests that follow.
            Client.Money(CurrencyType.eSilver, 0);
            CloseAll();
        }
    }

    [Fact]
    public void PetsStayClosedBelowTheirLevel()
    {
        OpenPets(1);
        try
        {
            Assert.Equal("Opens at level 10.", Client.Hint());
            Assert.False(Client.IsOpen("AnimalViewForm"));
        }
        finally
        {
            CloseAll();
        }
    }

    [Fact]
    public void ACaptureShowsTheCaughtPetOrWhyItFailed()
    {
        Client.EnterWorld();
        NetPacket caught = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SPELL_CAST_MSG);
        // A 0 followed by the pet's item id opens the success window. A lone 2 below gives a hint
        // and no window.
        caught.Write(0u);
        caught.Write(9700101u);
        Client.Receive(caught);
        Client.Wait("SpellCatchSucWnd");
        Assert.Contains("SpellCatchSucWnd/lblName: Ember Fox", Client.Screen());
        Client.Click("SpellCatchSucWnd/OnClickClose");
        Assert.False(Client.IsOpen("SpellCatchSucWnd"));

        // The old hint is taken first, so the Hint read below is the one for the failed capture.
        Client.Hint(true);
        NetPacket lost = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SPELL_CAST_MSG);
        lost.Write(2u);
        Client.Receive(lost);
        Assert.Equal("The pet broke free.", Client.Hint());
        Assert.False(Client.IsOpen("SpellCatchSucWnd"));
    }
}
