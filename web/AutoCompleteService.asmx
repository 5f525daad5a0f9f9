<%@ WebService Class="AutoCompleteService" %>
