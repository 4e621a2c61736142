/*
 * Exercises the MainUILayer form stack and the popups of MessageManager and HintUILayer directly
 * on the client after entering the world. A form pushed by type or name lands above the main view,
 * which is hidden while it is covered. Popping the form restores the stack as it was, and a closed
 * form is kept and handed back on its next push. There is no Dispose here, so each test removes
 * the forms it opens itself.
 */
using Xunit;
using ZalleVik;

// Forms created from their prefabs, stacked on the main layer, cached when closed, and the
// message box.
public class FormFrameworkTests
{
    [Fact]
    public void AFormPushedByTypeOpensOnTopClosesByTypeAndIsReusedFromTheCache()
    {
        Client.EnterWorld();
        MainUILayer layer = MainUILayer.Instance;
        // The stack size is recorded before the push so the test can check that closing restores
        // it exactly.
        int below = layer.GetFormStackNum();
        Form pending = layer.PushForm(FormType.FORM_TYPE_LOGIN_PENDING);
        Assert.True(Client.IsOpen("LoginPendingForm"));
        Assert.True(layer.IsTopmostFormType(FormType.FORM_TYPE_LOGIN_PENDING));
        Assert.Contains(Hero.MyHero.GlobalServerSession.currentServer.gsName, Client.Screen());
        Client.Click("LoginPendingForm/OnClickClose");
        Assert.False(Client.IsOpen("LoginPendingForm"));
        Assert.Equal(below, layer.GetFormStackNum());
        Assert.True(layer.IsTopmostFormType(FormType.FORM_TYPE_MAINVIEW));
        // Pushing the same type again returns the very instance that was closed, which shows that
        // closing keeps the form in a cache. PopForm then takes it off the stack.
        Assert.Same(pending, layer.PushForm(FormType.FORM_TYPE_LOGIN_PENDING));
        layer.PopForm();
    }

    [Fact]
    public void AFormOverTheMainViewHidesItAndStacksAboveItUntilPopped()
    {
        Client.EnterWorld();
        MainUILayer layer = MainUILayer.Instance;
        Form main = layer.TopForm();
        Assert.True(main.IsFormShow());
        Form sign = layer.PushForm("SignInView");
        Assert.False(main.IsFormShow());
        // The covering form's UIPanel gets a higher depth than the main view's panel, so it draws
        // on top.
        Assert.True(sign.GetComponent<UIPanel>().depth > main.GetComponent<UIPanel>().depth);
        // PushFormOne with the name of a form already on top returns that form instead of stacking
        // a second copy.
        Assert.Same(sign, layer.PushFormOne("SignInView"));
        Assert.Same(sign, layer.PopForm());
        Assert.True(sign.IsClosed());
        Assert.True(main.IsFormShow());
        Assert.Same(main, layer.TopForm());
    }

    [Fact]
    public void AMessageBoxRunsTheClickedButtonsListenerAndItsCloseRunsCancel()
    {
        Client.EnterWorld();
        string clicked = null;
        string cancel = DataManager.GetCommandName(CommandName.eCancel);
        // The cancel label is taken from the command-name table. Each listener writes its own
        // value into clicked, so the test can tell which one ran.
        MessageManager.Instance.PopMsgBox("Leave the map?", "Yes", box => clicked = "yes", cancel, box => clicked = "no");
        Client.Wait("MessageBox");
        Assert.Contains("Leave the map?", Client.Screen());
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Equal("yes", clicked);
        Assert.False(Client.IsOpen("MessageBox"));

        MessageManager.Instance.PopMsgBox("Leave the map?", "Yes", box => clicked = "yes", cancel, box => clicked = "no");
        // Closing the box with its own close button runs the cancel listener.
        Client.Click("MessageBox/OnClickClose");
        Assert.Equal("no", clicked);
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.True(MainUILayer.Instance.IsTopmostFormType(FormType.FORM_TYPE_MAINVIEW));
    }

    // The hint layer's bubbles: each new one below the older ones, each gone after its time.
    [Fact]
    public void HintBubblesStackOlderOnesHigherAndLeaveAfterTheirTime()
    {
        Client.EnterWorld();
        HintUILayer.Instance.PopMsgBox("Gold +10", false);
        HintUILayer.Instance.PopMsgBox("Exp +5", false);
        float gold = 0, exp = 0;
        foreach (BubblingBox box in HintUILayer.Instance.GetComponentsInChildren<BubblingBox>(false))
        {
            if (box.tipsLabel.text == "Gold +10") gold = box.transform.localPosition.y;
            if (box.tipsLabel.text == "Exp +5") exp = box.transform.localPosition.y;
        }
        // The older bubble sits higher: after two pushes, Gold +10 has moved up to 80 and the
        // newer Exp +5 sits at 40.
        Assert.Equal(80f, gold);
        Assert.Equal(40f, exp);
        Assert.Contains("Exp +5", Client.Screen());
        // Both bubbles disappear on their own, without any click, within the RunUntil limit of 10.
        Assert.True(Client.RunUntil(() => !Client.Screen().Contains("Gold +10") && !Client.Screen().Contains("Exp +5"), 10), Client.Screen());
    }
}
