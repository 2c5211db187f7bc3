<%@ Page Language="C#" Inherits="Welririx.Billing.ManageDelinquencyGroup" %>
<wx:GroupArea id="graDelinquencyGroup"/>
<wx:GroupArea id="GroupArea1"/>
<wx:EditBox id="ebGroupKey" Binding="DelinquencyGroup.Code"/>
<wx:EditBox id="ebEntrySchemeFormula" Binding="DelinquencyGroup.EntrySchemeFormula.HandlerDisplayName" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenFormulaKey" Binding="DelinquencyGroup.EntrySchemeFormula.HandlerKey"/>
<wx:EditBox id="ebDisplayOrder" Binding="DelinquencyGroup.DisplayOrder"/>
<wx:GroupArea id="graDelinquencyGroupComments"/>
<wx:TextTemplate id="ttCommentsLink"/>
<wx:UserControlContainer id="uccComments"/>
<wx:NavigationBar id="nbDelinquencyGroup">
  <wx:Button id="btnDelinquencyGroupTypeSave" Text="Save" OnClick="OnSaveRecord"/>
</wx:NavigationBar>
