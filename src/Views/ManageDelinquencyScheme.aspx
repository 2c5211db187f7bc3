<%@ Page Language="C#" Inherits="Welririx.Billing.ManageDelinquencyScheme" %>
<wx:GroupArea id="graDelinquencyScheme"/>
<wx:EditBox id="ebSchemeKey" Binding="DelinquencyScheme.Code"/>
<wx:EditBox id="ebEntryMilestoneFormula" Binding="DelinquencyScheme.EntryMilestoneFormula.HandlerDisplayName" OnLookup="OnFormulaPopup"/>
<wx:EditBox id="ebHiddenFormulaKey" Binding="DelinquencyScheme.EntryMilestoneFormula.HandlerKey"/>
<wx:EditBox id="ebDisplayOrder" Binding="DelinquencyScheme.DisplayOrder"/>
<wx:GroupArea id="graDelinquencySchemeComments"/>
<wx:HTMLComments id="cmtSchemeComments" Binding="DelinquencyScheme.Comments"/>
<wx:TextTemplate id="ttCommentsLink"/>
<wx:UserControlContainer id="uccComments"/>
<wx:NavigationBar id="nbDelinquencyScheme">
  <wx:Button id="btnDelinquencySchemeSave" Text="Save" OnClick="OnSaveRecord"/>
</wx:NavigationBar>
