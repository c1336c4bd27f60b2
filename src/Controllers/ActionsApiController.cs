/*
 * MVC controller exposing connector commands over HTTPS under /Connector/1.0.0: run an action,
 * shut down, and validate configuration. Each endpoint forwards to the injected connection context
 * through its IFromOptimusCom side. An HttpException returns its own status code with its message
 * in Response.Tag, and any other exception returns 500 with the message. The HttpException catch
 * must stay before the general one, because C# rejects a catch that an earlier catch already
 * covers.
 */
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.Exceptions;
using System;

namespace Veldedor.Optimus.Connector.Controllers
{ 
    public class ActionsApiController : Controller
    {
        private readonly IFromOptimusCom _commChannel;

        public ActionsApiController(IOptimusConnectionContext connectionContext)
        {
            // The injected context is stored as IFromOptimusCom, so only that interface's members
            // are used here.
            _commChannel = connectionContext;
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpPost]
        [Route("/Connector/1.0.0/ExecuteAction/{actionid}")]
        public virtual IActionResult Executeaction([FromRoute][Required]string actionid, [FromBody]List<Parameter> parameters)
        {
            try
            {
                // Success returns a bare 200 with no body; nothing from the executed action is
                // passed back.
                _commChannel.ExecuteAction(actionid, parameters);
                return StatusCode(200);
            }
          
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpPost]
        [Route("/Connector/1.0.0/Shutdown")]
        public virtual IActionResult Shutdown()
        {
            try
            {
                _commChannel.Shutdown();
                return StatusCode(200);
            }

            catch (HttpException httpEx)
            {
            return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message });
            }
        }

        /// <response code="200">OK</response>
        [RequireHttps]
        [HttpPost]
        [Route("/Connector/1.0.0/Validate")]
        public virtual IActionResult Validateconfiguration([FromBody]List<Configuration> configuration)
        {
            try
            {
                // The validation result becomes the body with the default 200; the status changes
                // only if ValidateConfiguration throws.
                return new ObjectResult(_commChannel.ValidateConfiguration(configuration));
            }
            catch (HttpException httpEx)
            {
                return StatusCode(httpEx.HttpErrorCode, new Response { Tag = httpEx.Message });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new Response { Tag = ex.Message });
            }
        }
    }
}
