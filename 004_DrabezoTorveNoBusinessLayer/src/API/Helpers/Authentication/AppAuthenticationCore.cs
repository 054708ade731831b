/*
 * Resolves the x_auth_token header to a Token, using the caller's list as a cache and asking
 * ConnectedUser.CheckToken only on a miss. GetTokenFromHeader passes the first header value to
 * GetToken. GetToken first clears Member on member tokens idle over 60 minutes, then parses the
 * string as a Guid and scans the list for a matching TokenNo. A hit gets _lastused set to now; a
 * non-null CheckToken result is appended, so the list passed in is changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.Authentication
{
    public class AppAuthenticationCore
    {
        private readonly ConnectedUser _connectUser;

        public AppAuthenticationCore(ConnectedUser connectUser)
        {
            _connectUser=connectUser;
        }
        /// <summary>
        /// Logs a warning and returns null when the header is absent or empty; aModuleName is
        /// filled by the compiler with the caller's name.
        /// </summary>
        public Token GetTokenFromHeader(HttpRequestMessage request, out string token, List<Token> _tokens, [CallerMemberName] string aModuleName = "")
        {
            token = "";

            if (request.Headers.TryGetValues("x_auth_token", out IEnumerable<string> headerValues))
            {
                if (headerValues != null)
                {
                    if (headerValues.Count() > 0)
                    {
                        // Only the first value counts when the header repeats.
                        token = headerValues.FirstOrDefault();
                        return GetToken(token, _tokens, aModuleName);
                    }
                }
            }
            _connectUser.InsertLoggingWarning("NULL for " + aModuleName, "GetTokenFromHeader");
            return null;
        }

        public Token GetToken(string token, List<Token> _tokens, [CallerMemberName] string aModuleName = "")
        {
            if (token == null)
            {
                _connectUser.InsertLoggingWarning("NULL for " + aModuleName, "GetToken");
                return null;
            }
            if (_connectUser.LoggingMode == LoggingMode.Full) _connectUser.InsertLoggingInformation("Token received for " + aModuleName, "GetToken");

            try
            {
                if(_tokens == null)
                {
                    // A null list is replaced locally, so any token added below is not kept for
                    // the caller.
                    _tokens = new List<Token>();
                }
                else if(_tokens.Count > 0)
                {
                    int i = 0;
                    int cnt = _tokens.Count;
                    try
                    {
                        // A token stays in the list and still matches; e.g. a member token idle 75
                        // minutes loses Member, while one idle 45 minutes keeps it.
                        for (i = cnt - 1; i >= 0; i--)
                        {
                            Token currentToken = _tokens[i];  //set to create local copy
                            if (currentToken != null)
                            {
                                if (currentToken.LastUsedMinutesAgo > 60 && currentToken.IsMember)
                                {
                                    if (_connectUser.LoggingMode == LoggingMode.Full) _connectUser.InsertLoggingInformation($"Emptied out member token {currentToken.TokenId} LastUsedMinutesAgo {currentToken.LastUsedMinutesAgo}. Count tokens {cnt}", "GetToken");
                                    currentToken.Member = null;  // to force a reload !
                                }
                            }
                        }
                    }
                    catch (Exception e) 
                    {
                        // Sweep errors are reported but do not stop the lookup.
                        _connectUser.SendClubError($"Error clean TOKENS: {e.Message}. i: {i} lcnt {cnt}", "");
                    }
                }
                // Runs after the sweep; strings that are not Guids never reach CheckToken.
                if(!Guid.TryParse(token,out Guid tokenGuid))
                {
                    _connectUser.InsertLoggingWarning("Malformed token for " + aModuleName, "GetToken");
                    return null;
                }

                int _numberOfTokens = _tokens.Count;

                for (int i = 0; i < _numberOfTokens; i++)
                {
                    Token connection = _tokens[i];
                    if(connection != null)
                    {
                        if (tokenGuid == connection.TokenNo)
                        {
                            connection._lastused = DateTime.Now;
                            return connection;
                        }
                    }
                }
                Token lToken = _connectUser.CheckToken(token);

                // A null result is not cached, so the next request for that token asks again.
                if(lToken != null) _tokens.Add(lToken);

                return lToken;
            }
            catch (Exception ex)
            {
                _connectUser.InsertLoggingError($"{ex.Message} for {aModuleName}", "GetToken", false);
                throw;
            }
        }
    }
}
