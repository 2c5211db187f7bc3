<%@ Control Language="C#" %>
<wx:EditBox id="ebSetupName" Binding="DelinquencySetup.DelinquencySetupName"/>
<wx:EditBox id="ebEntryGroupFormula" Binding="DelinquencySetup.EntryGroupFormula.HandlerDisplayName"/>
<wx:TabControl id="tbDelinquencySwap">
  <wx:TabPage id="tpBillTypesSwap" Text="Bill Types" OnClick="OnClickBillTypeTabPage"/>
  <wx:TabPage id="tpCommentsSwap" Text="Comments" OnClick="OnClickCommentsTabPage"/>
</wx:TabControl>
