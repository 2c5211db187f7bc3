<%@ Page Language="C#" Inherits="Welririx.Billing.ManageDelinquencySetup" %>
<wx:GroupArea id="graDelinquencySetup"/>
<wx:EditBox id="ebSetupName" Binding="DelinquencySetup.DelinquencySetupName"/>
<wx:EditBox id="ebEntryGroupFormula" Binding="DelinquencySetup.EntryGroupFormula.HandlerDisplayName" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenFormulaKey" Binding="DelinquencySetup.EntryGroupFormula.HandlerKey"/>
<wx:EditBox id="ebBillType"/>
<wx:TabControl id="tbDelinquency">
  <wx:TabPage id="tpBillTypes" Text="Bill Types" OnClick="OnClickBillTypeTabPage"/>
  <wx:TabPage id="tpComments" Text="Comments" OnClick="OnClickCommentsTabPage"/>
</wx:TabControl>
<wx:GroupArea id="graDelinquencySetupComments"/>
<wx:TextTemplate id="ttCommentsLink"/>
<wx:UserControlContainer id="uccComments"/>
<wx:NavigationBar id="nbDelinquencySetup">
  <wx:Button id="btnDelinquencySetupTypeSave" Text="Save" OnClick="OnSaveRecord"/>
</wx:NavigationBar>
